// Stand-in for NGUI (BetterList<T>): a plain growable list with NGUI's public shape: `size` is the
// number of items in use, the backing array may be longer; Clear keeps the array, Release drops it.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	// Enumerates by index up to the current size, so items removed while looping are simply skipped.
	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; i < size; ++i)
			yield return buffer[i];
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
			Array.Resize(ref buffer, buffer == null ? 8 : buffer.Length * 2);
		buffer[size++] = item;
	}

	public bool Contains(T item)
	{
		return IndexOf(item) >= 0;
	}

	int IndexOf(T item)
	{
		EqualityComparer<T> cmp = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
			if (cmp.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index < 0) return false;
		--size;
		Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
		return true;
	}

	public void Clear()
	{
		size = 0;
	}

	public void Release()
	{
		size = 0;
		buffer = null;
	}

	// Stable: items that compare equal keep their order.
	public void Sort(Comparison<T> comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				--j;
			}
			buffer[j + 1] = item;
		}
	}
}
