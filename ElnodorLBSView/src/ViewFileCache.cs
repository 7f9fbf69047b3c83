#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

using Elnodor.WindowsPhone;
using Elnodor.WindowsPhone.IO;
using Elnodor.LBS.View.IO;

#endregion Using Directives

namespace Elnodor.LBS.View
{
	/// <summary>
	/// Keeps open unit files keyed by UnitId, each holding many blocks, and drops idle units once
	/// more than MAX_BUFFER_SIZE are held.
	/// </summary>
	public sealed class ViewFileCache
 	{
		#region Constants

		/// <summary>
		/// Eviction runs only when the table holds more than 8 units, removes at most
		/// BIRTHDAY_COUNT per pass, and only removes units whose age is over BIRTH_AGE.
		/// </summary>
		private const int MAX_BUFFER_SIZE = 8;
		private const int BIRTHDAY_COUNT = 3;
		private const int BIRTH_AGE = 4;

		#endregion Constants

		#region Public Properties

		/// <summary>
		/// Get or Set what time line we are in now.
		/// </summary>
		private int CurrentTimeLine { set; get; }

		/// <summary>
		/// Get or Set a value to control whether enable caching file or not.
		/// </summary>
		public static bool CacheEnabled
		{
			get;
			set;
		}

		#endregion Public Properties

		#region Fields

		private readonly Dictionary<UnitId, UnitFileItem> m_unitTable = new Dictionary<UnitId, UnitFileItem>();

		private readonly UnitId[] m_unitIdArray = new UnitId[BIRTHDAY_COUNT];
		private readonly UnitFileItem[] m_unitFileItemArray = new UnitFileItem[BIRTHDAY_COUNT];

		private int m_birthdayIndex = 0;

		#endregion Fields

		#region Constructor

		static ViewFileCache()
		{
			CacheEnabled = true;
		}

		#endregion Constructor

		#region Public Methods

		public Stream Find(BlockId blockId)
		{
			if (!CacheEnabled)
			{
				return null;
			}

			// The timeline advances on every enabled Find, including ones for invalid blocks, but
			// never in Write, so age counts lookups.
			++CurrentTimeLine;
			if (!blockId.IsValid)
			{
				// return for invalid block ID
				return null;
			}

			UnitId unitId = blockId.ToUnitId();
			UnitFileItem unitFileItem;

			if (!m_unitTable.TryGetValue(unitId, out unitFileItem))
			{
				// no such file item
				unitFileItem = UnitFileItem.Load(unitId);
				if (unitFileItem == null)
				{
					// no such unit file
					return null;
				}

				// Stamping before HappyBirthday gives the new unit age 0, so the pass it triggers
				// cannot evict it.
				unitFileItem.TimeLine = CurrentTimeLine;
				m_unitTable.Add(unitId, unitFileItem);

				HappyBirthday();
			}

			// Every hit refreshes the stamp, including hits whose block is missing from the unit.
			unitFileItem.TimeLine = CurrentTimeLine;
			SectionStream section;
			if (unitFileItem.TryGetStream(blockId, out section))
			{
				return section;
			}

			return null;
		}

		public void Write(BlockId blockId, byte[] bytes, int start, int length)
		{
			if (!CacheEnabled)
			{
				return;
			}

			if (!blockId.IsValid)
			{
				// return for invalid block ID
				return;
			}

			UnitId unitId = blockId.ToUnitId();
			UnitFileItem unitFileItem;
			if (!m_unitTable.TryGetValue(unitId, out unitFileItem))
			{
				// no such file item
				unitFileItem = UnitFileItem.Load(unitId);
				if (unitFileItem == null)
				{
					// no such unit file
					unitFileItem = UnitFileItem.Create(unitId);
					unitFileItem.TimeLine = CurrentTimeLine;
				}

				unitFileItem.TimeLine = CurrentTimeLine;
				m_unitTable.Add(unitId, unitFileItem);

				HappyBirthday();
			}

			unitFileItem.TimeLine = CurrentTimeLine;
			unitFileItem.Write(blockId, bytes, start, length);
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Runs after each insert. Age is CurrentTimeLine minus TimeLine: at timeline 20, a unit
		/// stamped 15 (age 5) can go, while one stamped 16 (age 4) stays.
		/// </summary>
		private void HappyBirthday()
		{
			if (m_unitTable.Count > MAX_BUFFER_SIZE)
			{
				m_birthdayIndex = 0;
				DebugBirthdayDisplay("Table count: {0}", m_unitTable.Count);

				UnitFileItem unitItem;
				// Candidates are taken in dictionary order, not oldest first, until three are
				// found.
				foreach (KeyValuePair<UnitId, UnitFileItem> pair in m_unitTable)
				{
					unitItem = pair.Value;
					// LRU
					if (CurrentTimeLine - unitItem.TimeLine > BIRTH_AGE)
					{
						m_unitFileItemArray[m_birthdayIndex] = pair.Value;
						m_unitIdArray[m_birthdayIndex++] = pair.Key;

						// enough to clean
						if (m_birthdayIndex >= m_unitIdArray.Length)
						{
							break;
						}
					}
				}

				// clean the aging unit file(failed if with content in use)
				for (int i = m_birthdayIndex - 1; i >= 0; --i)
				{
					m_unitTable.Remove(m_unitIdArray[i]);
					m_unitFileItemArray[i].Dispose();
					DebugBirthdayDisplay("UnitId {0} file disposed!", m_unitIdArray[i]);
				}
			}
		}

		// conditional macro, calls are compiled only when BIRTHDAY_DEBUG is defined
		[Conditional("BIRTHDAY_DEBUG")]
		private void DebugBirthdayDisplay(string text)
		{
		}

		[Conditional("BIRTHDAY_DEBUG")]
		private void DebugBirthdayDisplay(string format, params object[] args)
		{
		}

		#endregion Private Methods
	}
}
