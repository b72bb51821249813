// Stand-in for NGUI's BetterList<T>: a growable list that callers add to, clear and walk with foreach.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	private List<T> m_Items = new List<T>();

	public void Add(T item)
	{
		m_Items.Add(item);
	}

	public void Clear()
	{
		m_Items.Clear();
	}

	public IEnumerator<T> GetEnumerator()
	{
		return m_Items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
