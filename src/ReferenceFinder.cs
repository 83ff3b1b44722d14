/*
 * Fills fields of plain data objects with scene objects chosen by child naming. A descendant named
 * "<prefix><<path", where path is dotted field access such as "textureData[1].context", marks the
 * object for that field. FindTransformReference walks the hierarchy depth-first, resolves the
 * field type along the path from a root type by reflection, picks the GameObject, Transform or
 * component of that type on the child, and records path and object as a ReferObject.
 * SetObjectByReferProperty then follows each path on a target, creating intermediate objects and
 * growing arrays, and assigns the found object to the last field. The component caches results in
 * mRefers through FindAllReference for repeated CreateInstance calls; the static CreateInstance
 * scans and assigns in one pass without caching.
 */
using UnityEngine;
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// These marker attributes add no members to PropertyAttribute.
/// </summary>
public class ComponentDependentAttribute : PropertyAttribute
{

}

public class FindFeferenceAttribute : PropertyAttribute
{
    public readonly string refName;

    public FindFeferenceAttribute(string name)
    {
        refName = name;
    }
}

public class ReferenceFinderAttribute : PropertyAttribute
{

}

public class StateQueueViewAttribute : PropertyAttribute
{

}

public class WidgetCollectionAttribute : PropertyAttribute
{

}

public class ReferenceFinder : MonoBehaviour
{
    [SerializeField]
    private bool mDebug;
    /// <summary>
    /// Full type name looked up in this component's assembly; it becomes the root type for path
    /// resolution.
    /// </summary>
    [SerializeField]
    private string mReferType;
    /// <summary>
    /// Name prefix; a child matches when its name starts with this followed by "&lt;&lt;".
    /// </summary>
    [SerializeField]
    private string mReferString;

    [SerializeField]
    private List<ReferObject> mRefers;

    private Type mRootType;

    public ReferenceFinder()
    {
        mRefers = new List<ReferObject>();
    }

    public List<ReferObject> context
    {
        get
        {
            return mRefers;
        }
    }

    public bool debug
    {
        get
        {
            return mDebug;
        }

        set
        {
            mDebug = value;
        }
    }

    public string referType
    {
        set
        {
            mReferType = value;
        }

        get
        {
            return mReferType;
        }
    }

    public string referString
    {
        set
        {
            mReferString = value;
        }

        get
        {
            return mReferString;
        }
    }

    private System.Diagnostics.Stopwatch mStopWatch;

    public void FindAllReference()
    {
        // Earlier results are dropped before rescanning; only descendants are scanned, not this
        // GameObject.
        context.Clear();
        mRootType = this.GetType().Assembly.GetType(mReferType);
        FindTransformReference(mReferString, mRootType, context, this.transform);
    }

    public void ClearAllReference()
    {
        context.Clear();
    }

    [Serializable]
    public class ReferObject
    {
        public List<ReferProperty> path;
        public UnityEngine.Object context;

        public string fullName
        {
            get
            {
                // Rebuilds the dotted path; e.g. [{textureData,1},{context,-1}] gives
                // "textureData[1].context".
                string findString = string.Empty;

                for (int i = 0; i < path.Count; i++)
                {
                    ReferProperty referProperty = path[i];
                    if (referProperty.index == -1)
                    {
                        findString += referProperty.name;
                    }
                    else
                    {
                        findString += referProperty.name + "[" + referProperty.index + "]";
                    }

                    if (i < path.Count - 1)
                    {
                        findString += ".";
                    }
                }

                return findString;
            }
        }

        public void Dispose()
        {
            path.Clear();
            context = null;
        }
    }

    [Serializable]
    public class ReferProperty
    {
        public string name;
        /// <summary>
        /// -1 means the segment has no array index.
        /// </summary>
        public int index = -1;

        /// <summary>
        /// Splits on '.'; e.g. "textureData[2].context" gives (textureData, 2) then (context, -1):
        /// with "textureData[2]" of length 14 and name length 11, the index substring starts at 12
        /// with length 14-11-2=1, giving "2". A non-numeric index makes int.Parse throw.
        /// </summary>
        public static List<ReferProperty> Parse(string path)
        {
            List<ReferProperty> properties = new List<ReferProperty>();

            string[] _paths = path.Split('.');
            for (int i = 0, max = _paths.Length; i < max; i++)
            {
                string findString = _paths[i];
                string _name = findString;
                int _index = -1;

                if (_name.Contains("["))
                {
                    _name = _name.Substring(0, _name.IndexOf("["));
                    _index = int.Parse(findString.Substring(_name.Length + 1, findString.Length - _name.Length - 2));
                }

                ReferProperty property = new ReferProperty();
                property.name = _name;
                property.index = _index;

                properties.Add(property);
            }

            return properties;

        }
    }

    /// <summary>
    /// 创建一个实例化
    /// </summary>
    public T CreateInstance<T>() where T : class
    {
        // T needs a parameterless constructor; values come from the cached context, so
        // FindAllReference must have filled it first.
        T targetObject = Activator.CreateInstance<T>();
        
        for(int i= 0 , max = context.Count ; i < max ; i ++)
        {
            ReferObject referObject = context[i];
            SetObjectByReferProperty(targetObject, referObject);
            
        }

        return targetObject;
    }

    /// <summary>
    /// Renames each matching descendant to the new prefix while keeping its path; mReferString
    /// itself is unchanged, so FindAllReference matches the new names only after referString is set
    /// to the same value.
    /// </summary>
    public void ReplaceReferString(Transform parent, string newReferString)
    {
        for (int i = 0, max = parent.childCount; i < max; i++)
        {
            Transform child = parent.GetChild(i);

            string gamobjectName = child.name;
            string _referString = mReferString + "<<";

            if (gamobjectName.StartsWith(_referString))
            {
                gamobjectName = newReferString + "<<" + gamobjectName.Substring(_referString.Length, gamobjectName.Length - _referString.Length);

                child.name = gamobjectName;
            }
            ReplaceReferString(child, newReferString);
        }
    }

    private static void FindTransformReference(string mReferString, Type rootType, List<ReferObject> context, Transform parent)
    {
        // Recurses into every child, matching or not, so tagged objects nested under tagged
        // objects are found as well.
        for (int i = 0, max = parent.childCount; i < max; i++)
        {
            Transform child = parent.GetChild(i);

            string gamobjectName = child.name;
            string referString = mReferString + "<<";
            if (gamobjectName.StartsWith(referString))
            {
                // Strips the prefix and "<<"; e.g. "Panel<<title" with prefix "Panel" leaves
                // "title".
                string findString = gamobjectName.Remove(0, mReferString.Length + 2);
                Type targetType = GetTypeByPath(rootType, findString);
                UnityEngine.Object targetObject = GetObjectByType(child, targetType);
                ReferObject referObject = new ReferObject();
                
                referObject.path = ReferProperty.Parse(gamobjectName.Substring(referString.Length, gamobjectName.Length - referString.Length));
                referObject.context = targetObject;
                context.Add(referObject);
                // The entry is kept even with a null object, so that field is later set to null.
                if (targetObject == null)
                {
                    Debug.LogWarning(string.Format("路徑{0} 無法找到對象{1}", gamobjectName, targetObject));
                }
            }
            FindTransformReference(mReferString, rootType, context, child);
        }
    }

    /// <summary>
    /// 獲得相對路徑的類型
    /// </summary>
    private static Type GetTypeByPath(Type rootType, string path)
    {
        // Field names match case-insensitively, including non-public instance fields; an index
        // like "[1]" is dropped before lookup.
        Type targetType = rootType;
        BindingFlags BIND = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
        string[] _paths = path.Split('.');

        for(int i= 0 , max = _paths.Length ; i < max ; i ++)
        {
            string field = _paths[i];
            string fieldName = field;
            if (field.Contains("["))
            {
                int index = field.IndexOf("[");
                fieldName = field.Substring(0 ,index);
            }
            FieldInfo fieldInfo = targetType.GetField(fieldName, BIND);
            // A segment that names no field leaves the type unchanged, and the next segment is
            // looked up on the same type.
            if (fieldInfo != null)
            {
                targetType = fieldInfo.FieldType;
            }
            // Arrays step to their element type, so "textureData[1].context" resolves TextureData
            // and then UISprite.
            if(targetType.IsArray)
            {
                targetType = targetType.GetElementType();
            }
        }

        return targetType;
    }

    /// <summary>
    /// 獲得對象
    /// </summary>
    private static UnityEngine.Object GetObjectByType(Transform trasnform , Type type)
    {
        if (type == typeof(GameObject))
        {
            return trasnform.gameObject;
        }

        if (type == typeof(Transform))
        {
            return trasnform;
        }

        // Any other Component type takes the first such component on the child, null if there is
        // none; non-Component types log in debug builds and return null.
        if(type.IsSubclassOf(typeof(Component)))
        {
            return trasnform.GetComponent(type);
        }

        if(Debug.isDebugBuild)
        {
            Debug.LogError(string.Format("無法解析的類型[{0}] [{1}]" , trasnform.name , type.FullName));
        }

        return null;
    }

    /// <summary>
    /// 根據源對象通過 引用屬性 設置目標對象
    /// </summary>
    private static void SetObjectByReferProperty(object obj ,ReferObject _referObject)
    {
        //初始化目標對象
        object targetObject = obj;
        BindingFlags BIND = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;

        for (int i = 0, max = _referObject.path.Count; i < max; i++)
        {
            // Every segment but the last must yield an object to descend into; only the last
            // receives the found scene object.
            bool isLast = (i == max - 1);
            ReferProperty refProperty = _referObject.path[i];

            Type targetType = targetObject.GetType();
            // Looked up on the runtime type of the current object; an unmatched name is skipped
            // and the next segment is tried on the same object.
            FieldInfo info = targetType.GetField(refProperty.name, BIND);

            if (info != null)
            {
                object context;
                object parentObject = targetObject;
                context = info.GetValue(parentObject);
                Type fieldType = info.FieldType;

                if (fieldType.IsArray)
                {
                    Type baseType = fieldType.GetElementType();

                    if (context == null)
                    {
                        // Example: for a null textureData and path "textureData[1].context", a
                        // TextureData[2] is created, slot 1 gets a new TextureData and slot 0
                        // stays null until another path fills it.
                        Array array = Array.CreateInstance(baseType, refProperty.index + 1);
                        if (!isLast)
                        {
                            context = Activator.CreateInstance(baseType);
                            array.SetValue(context, refProperty.index);
                        }
                        else
                        {
                            array.SetValue(_referObject.context, refProperty.index);
                        }

                        info.SetValue(targetObject, array);
                    }
                    else
                    {
                        Array array = context as Array;
                        // A too-short array is copied into a new one of length index+1, so earlier
                        // elements survive; the field is then reassigned to the new array.
                        if (refProperty.index >= array.Length)
                        {
                            Array targetArray = Array.CreateInstance(baseType, refProperty.index + 1);
                            array.CopyTo(targetArray, 0);
                            array = targetArray;
                        }
                        context = array.GetValue(refProperty.index);

                        if (!isLast)
                        {
                            if (context == null)
                            {
                                context = Activator.CreateInstance(baseType);
                            }
                            array.SetValue(context, refProperty.index);
                        }
                        else
                        {
                            array.SetValue(_referObject.context, refProperty.index);
                        }

                        info.SetValue(targetObject, array);
                    }
                    targetObject = context;
                }
                else
                {
                    if (!isLast)
                    {
                        if (context == null)
                        {
                            // A missing intermediate object is created and stored before
                            // descending, so later paths reuse it.
                            context = Activator.CreateInstance(fieldType);
                        }
                        info.SetValue(targetObject, context);
                        targetObject = context;
                    }
                    else
                    {
                        info.SetValue(targetObject, _referObject.context);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 設置為Null
    /// </summary>
    public static void DestoryObject(object targetObject)
    {
        // Nulls every instance field of the object, public or not. Array elements that are not
        // UnityEngine.Object are cleared recursively first; scene objects are only dereferenced,
        // never destroyed, and non-array nested objects are not recursed into.
        BindingFlags BIND = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase;
        FieldInfo[] infos = targetObject.GetType().GetFields(BIND);

        for (int i = 0, max = infos.Length; i < max; i++)
        {
            FieldInfo fieldInfo = infos[i];
            object child = fieldInfo.GetValue(targetObject);
            if (fieldInfo.FieldType.IsArray && child != null)
            {
                Array array = child as Array;
                for (int j = 0, max2 = array.Length ; j < max2; j++)
                {
                    object childObject = array.GetValue(j);
                    if (childObject != null && !(childObject is UnityEngine.Object))
                    {
                        DestoryObject(childObject);
                    }
                }
            }

            fieldInfo.SetValue(targetObject, null);
        }
    }

    public static T CreateInstanceStatic<T>(Transform root)
    {
        T obj = Activator.CreateInstance<T>();

        // The type's full name serves as the prefix, so children are named like "MyData<<title".
        CreateInstance(typeof(T).FullName, root, obj);
        
        return obj;
    }

    public static void CreateInstance(string referString, Transform parent, object obj)
    {
        //初始化源對象
        List<ReferObject> context = new List<ReferObject>();
        // One pass: scan, assign, then dispose each ReferObject, keeping nothing on the component.
        FindTransformReference(referString, obj.GetType(), context, parent);

        for (int i = 0, max = context.Count; i < max; i++)
        {
            ReferObject referObject = context[i];
            SetObjectByReferProperty(obj, referObject);
            referObject.Dispose();
        }

        context.Clear();
    }
}
