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

	/// <summary>
	/// Empties the list and drops the buffer.
	/// </summary>
	public void Release()
	{
		size = 0;
		buffer = null;
	}

	public bool Contains(T item)
	{
		if (buffer == null) return false;
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
		{
			if (cmp.Equals(buffer[i], item)) return true;
		}
		return false;
	}

	public bool Remove(T item)
	{
		if (buffer == null) return false;
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
		{
			if (cmp.Equals(buffer[i], item))
			{
				RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		--size;
		if (index < size) System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public T[] ToArray()
	{
		T[] result = new T[size];
		if (size > 0) System.Array.Copy(buffer, result, size);
		return result;
	}
}
