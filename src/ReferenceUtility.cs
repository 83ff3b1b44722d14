/*
 * Finds a named descendant depth-first and returns its Transform, its GameObject or a component on
 * it.
 */
using UnityEngine;

public static class ReferenceUtility
{
	public static T Find<T>(GameObject root, string name) where T : Object
	{
		Transform find = Find(root.transform, name);
		
		if(find != null)
		{
			System.Type type = typeof(T);

			if(type == typeof(GameObject))
			{
				GameObject go = find.gameObject;
				return go as T;
			}
			else if(type.IsSubclassOf(typeof(Component)))
			{
				// Looks the component up by the type's short name string; any T other than
				// GameObject or a Component subclass yields null even when the object is found.
				return find.GetComponent(type.Name) as T;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Each child is compared before its own subtree is searched, so the first match in hierarchy
	/// order wins; root itself is never compared.
	/// </summary>
	public static Transform Find(Transform root, string name)
	{
		Transform r = null;
		int count = root.transform.childCount;
		
		for(int i = 0 ; i < count ; ++i)
		{
			Transform child = root.transform.GetChild(i);

			if(child.name == name)
			{
				return child;
			}

			r = Find(child, name);

			if(r != null)
			{
				return r;
			}
		}
		
		return r;
	}

}
