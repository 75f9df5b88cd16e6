/*
 * Walks the first count entries of a given array in place, without copying it. The index starts at
 * -1, so the first MoveNext lands on 0. With count 2, MoveNext returns true, true, then false. The
 * generic Current does no checks, while the non-generic one throws InvalidOperationException after
 * Dispose or past the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//const performance optimized: HeapIterator<T> - just a data wrapper
public class CDralaviaHeapEnumerator<T> :  IDisposable, IEnumerator<T>
{
	private	T [] m_Data;
	private	int m_Count;
	private int	m_CurrentIndex = -1;


	//constructor
	public CDralaviaHeapEnumerator(T [] data, int count)
	{
		m_Data = data;
		m_Count = count;
	}


	public T Current
	{
		get  
		{
			return m_Data[m_CurrentIndex];
		}
	}

	public void Dispose()
	{
		// Dispose drops the array and sets the index to 0, not -1, so Reset is needed before the
		// enumerator can be reused.
		m_Data = null;
		m_Count = 0;
		m_CurrentIndex = 0;
	}

	#region IEnumerator Members

	object System.Collections.IEnumerator.Current
	{
		get { 
			if(m_Data != null && m_CurrentIndex < m_Count)
			{
				return m_Data[m_CurrentIndex]; 
			} 
			else { 
				throw new InvalidOperationException("Enumerator is Disposed or at its end."); 
			}
		}
	}

	public bool MoveNext()
	{
		return (++m_CurrentIndex) < m_Count;
	}

	public void Reset()
	{
		m_CurrentIndex = -1;
	}

	#endregion
}
