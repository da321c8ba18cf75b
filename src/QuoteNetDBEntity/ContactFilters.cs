/*
 * Bit flags: each member is a distinct power of two, so values combine with bitwise OR, e.g. Demo
 * | Gift gives 5.
 */
using System;

namespace QuoteNetDBEntity
{
	[Flags]
	public enum ContactFilters
	{
		None = 0,
		Demo = 1,
		Duplicate = 2,
		Gift = 4,
		CD = 8,
		Mfr = 0x10,
		Mailing = 0x20,
		Unconfirmed = 0x40,
		Renew = 0x80,
		Call = 0x100,
		Other = 0x200,
		Paying = 0x400,
		GetsCD = 0x800
	}
}
