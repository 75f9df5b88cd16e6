using System;
using System.Threading;


// This class is needed to calculate a Crc in an extra Thread
// Means: Do Crc Calculation AND waiting in dedicated Thread
internal class CDralaviaAsyncCrc
{
	byte[] m_Data;
	ManualResetEvent m_DoneEvent;
	uint m_Crc;
	Action<uint> m_OnCalculated;

	/// <summary>
	/// Constructing the object starts the work. The callback runs on a thread-pool thread, so it
	/// must not touch Unity objects directly.
	/// </summary>
	public CDralaviaAsyncCrc(byte[] _Data, Action<uint> _OnCalculated)
	{
		m_OnCalculated = _OnCalculated;
		m_Data = _Data;
		m_DoneEvent = new ManualResetEvent(false);
		ThreadPool.QueueUserWorkItem(new WaitCallback(Worker), m_DoneEvent);

	}

	public void Worker(System.Object _Obj)
	{
		m_DoneEvent.Set();
		m_Crc = CChecksumCalculator.Instance.ComputeChecksum(m_Data);
		if (m_OnCalculated != null)
		{
			m_OnCalculated(m_Crc);
		}
	}
}
