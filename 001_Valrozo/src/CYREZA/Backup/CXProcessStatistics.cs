/*
 * Immutable snapshot of a process's progress: the constructor stores a total and a processed item
 * count plus a total and a processed size, and the read-only properties return them unchanged.
 * Nothing here checks that the processed values stay within the totals.
 */
namespace Valrozo.CYREZA.Backup
{
	public class CXProcessStatistics
	{
		private int m_amountTotal;
		private int m_amountProcessed;

		private long m_sizeTotal;
		private long m_sizeProcessed;
		
		public CXProcessStatistics( int amountTotal, int amountProcessed,
			long sizeTotal, long sizeProcessed )
		{
			m_amountTotal = amountTotal;
			m_amountProcessed = amountProcessed;
			m_sizeTotal = sizeTotal;
			m_sizeProcessed = sizeProcessed;
		}

		public int AmountTotal { get { return m_amountTotal; } }

		public int AmountProcessed { get { return m_amountProcessed; } }

		public long SizeTotal { get { return m_sizeTotal; } }

		public long SizeProcessed { get { return m_sizeProcessed; } }
	}
}
