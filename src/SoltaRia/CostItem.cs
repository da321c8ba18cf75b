/*
 * Stores a code with multiplier, cost and retail figures. The typed constructor cleans the code
 * through StringHelper and turns each decimal argument into a double, so a value such as 0.1 is
 * held only approximately.
 */
using GalriVan;
using TData;
using Newtonsoft.Json;

namespace SoltaRia
{
	public class CostItem
	{
		private string _code;
		private double _multiplier;
		private double _cost;
		private double _retail;

		public CostItem()
		{
		}

		public CostItem(string code, decimal multiplier, decimal cost, decimal retail)
		{
			// The parameterless constructor skips this cleaning, so values set straight through
			// the properties are stored as given.
			Code = StringHelper.Clean(code);
			Multiplier = System.Convert.ToDouble(multiplier);
			Cost = System.Convert.ToDouble(cost);
			Retail = System.Convert.ToDouble(retail);
		}

		[ColumnOrder(Order = 0)]
		public string Code
		{
			get { return _code; }
			set { _code = value; }
		}

		[ColumnOrder(Order = 1)]
		public double Multiplier
		{
			get { return _multiplier; }
			set { _multiplier = value; }
		}

		[ColumnOrder(Order = 2)]
		public double Cost
		{
			get { return _cost; }
			set { _cost = value; }
		}

		[ColumnOrder(Order = 3)]
		public double Retail
		{
			get { return _retail; }
			set { _retail = value; }
		}
	}
}
