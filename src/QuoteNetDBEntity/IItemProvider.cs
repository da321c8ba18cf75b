/*
 * Exposes a list of items, a current item that can be read or replaced, an availability flag, and
 * Refresh, whose effect is left to implementers.
 */
using System.Collections.Generic;
using SoltaRia;

namespace QuoteNetDBEntity
{
	public interface IItemProvider
	{
		IProviderItem CurrentItem
		{
			get;
			set;
		}

		bool IsAvailable
		{
			get;
		}

		List<IProviderItem> Items
		{
			get;
		}

		void Refresh();
	}
}
