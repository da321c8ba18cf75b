using System.Collections.Generic;
using SoltaRia;

namespace QuoteNetDBEntity
{
	/// <summary>
	/// A selectable item list in which CurrentItem holds the current choice and Refresh reloads
	/// Items.
	/// </summary>
	public interface IItemProvider
	{
		iܖĻǇᛠᚯ CurrentItem
		{
			get;
			set;
		}

		bool IsAvailable
		{
			get;
		}

		List<iܖĻǇᛠᚯ> Items
		{
			get;
		}

		void Refresh();
	}
}
