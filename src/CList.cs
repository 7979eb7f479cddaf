/*
 * A growable array list that fills unused slots with a sentinel value and hands out its backing
 * array, so callers read only the first Count entries. It grows by a fixed chunk rather than
 * doubling.
 */
using UnityEngine;
using System;

public class CList<T>
{
	T[]		_list;
	T		_disableValue;
	int		_capacityAdds;
	int		_count;

	public CList(T disableValue, int capacityAdds = 256)
	{
		_list = new T[capacityAdds];
		_disableValue = disableValue;
		_capacityAdds = capacityAdds;
		Clear();
	}

	public T[]		GetArray() { return _list; }

	public int		Count { get { return _count; } }

	public void		Clear()
	{
		for (int i = 0; i < _list.Length; i++)
			_list[i] = _disableValue;
		_count = 0;
	}

	public void		Add(T value)
	{
		if (_count >= _list.Length)
		{
			T[]	newList = new T[_list.Length + _capacityAdds];
			Array.Copy(_list, newList, _list.Length);
			for (int i = _list.Length; i < newList.Length; i++)
				newList[i] = _disableValue;
			_list = newList;
		}
		_list[_count++] = value;
	}

	/// <summary>
	/// Only the first match is removed, by moving the last live element into its slot, so order is
	/// not kept. No match leaves the list unchanged.
	/// </summary>
	public void		RemoveFirst(T value)
	{
		for (int i = 0; i < _count; i++)
		{
			if (_list[i].Equals(value))
			{
				_count--;
				_list[i] = _list[_count];
				_list[_count] = _disableValue;
				break;
			}
		}
	}
}
