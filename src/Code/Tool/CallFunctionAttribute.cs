using UnityEngine;

namespace Code.Tool
{
    /// <summary>
    /// Marks a field with a method of its behaviour that the inspector offers as a button: the
    /// method name, the button label and the arguments passed to the method.
    /// </summary>
    public class CallFunctionAttribute : PropertyAttribute
    {
        public readonly string functionName;
        public readonly string label;
        public readonly object[] parameters;

        public CallFunctionAttribute(string functionName)
            : this(functionName, functionName)
        {
        }

        public CallFunctionAttribute(string functionName, string label, params object[] parameters)
        {
            this.functionName = functionName;
            this.label = label;
            this.parameters = parameters;
        }
    }
}
