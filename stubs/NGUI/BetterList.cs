// Stand-in for NGUI's BetterList<T>: a growable list that exposes its buffer and size.
using System.Collections.Generic;

/// <summary>
/// A list whose backing array and element count are public, as NGUI's geometry code expects.
/// </summary>
public class BetterList<T>
{
	/// <summary>
	/// Backing array; only the first <see cref="size"/> entries are in use.
	/// </summary>
	public T[] buffer;

	/// <summary>
	/// Number of entries in use.
	/// </summary>
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i)
		{
			yield return buffer[i];
		}
	}

	/// <summary>
	/// Appends an item, growing the buffer when it is full.
	/// </summary>
	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] grown = new T[(buffer == null) ? 32 : buffer.Length * 2];
			if (buffer != null && size > 0) System.Array.Copy(buffer, grown, size);
			buffer = grown;
		}
		buffer[size++] = item;
	}

	/// <summary>
	/// Marks the list empty but keeps the buffer.
	/// </summary>
	public void Clear()
	{
		size = 0;
	}
}
