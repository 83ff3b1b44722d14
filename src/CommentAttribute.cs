using UnityEngine;

/// <summary>
/// Shows a comment above a field in the inspector.
/// </summary>
public class CommentAttribute : PropertyAttribute
{
    public readonly string comment;

    public CommentAttribute(string comment)
    {
        this.comment = comment;
    }
}
