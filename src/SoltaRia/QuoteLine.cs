/*
 * Holds one priced quote line: quantities, unit, money figures, dates, hours and text, with
 * decimal and int setters that convert into the stored double and ushort fields. The long
 * constructor cleans UnitName, Label and Description through StringHelper but keeps QuantityText,
 * Comment and Reference as passed. DisplayQuantity builds text from the quantity and unit code
 * through UnitOfMeasure.Units unless QuantityText is set. QuantityPriceText appends a price
 * computed by the Product stored through SetOwner, so SetOwner must run before that text is read.
 */
using System;
using System.Collections.Generic;
using GalriVan;
using SQZip;
using TData;
using Newtonsoft.Json;

namespace SoltaRia
{
	public class QuoteLine : IComparable<QuoteLine>
	{
		private ushort _quantity;
		private string _unitName;
		private ushort _secondaryQuantity;
		private double _cost;
		private double _retail;
		private double _tax;
		private double _surcharge;
		private double _freight;
		private double _total;
		private string _label;
		private string _description;
		private DateTime _startDate;
		private DateTime _endDate;
		private double _hours;
		private bool _isOptional;
		private short _lineType;
		private string _quantityText;
		private string _comment;
		private string _reference;
		public Guid Id;
		private Product _owner;

		public QuoteLine()
		{
			// Only this constructor defaults the unit to "ea"; the Guid-only constructor leaves
			// UnitName null.
			UnitName = "ea";
		}

		public QuoteLine(Guid id)
		{
			Id = id;
		}

		public QuoteLine(Guid id, short lineType, ushort quantity, string quantityText, string comment, string unitName, ushort secondaryQuantity, decimal cost, decimal retail, decimal tax, decimal surcharge, decimal freight, decimal total, string label, string description, DateTime startDate, DateTime endDate, decimal hours, bool isOptional, string reference)
		{
			Id = id;
			LineType = lineType;
			Quantity = quantity;
			QuantityText = quantityText;
			Comment = comment;
			UnitName = StringHelper.Clean(unitName);
			SecondaryQuantity = secondaryQuantity;
			// Each decimal becomes a double, so money and hours values lose exact decimal
			// precision.
			Cost = Convert.ToDouble(cost);
			Retail = Convert.ToDouble(retail);
			Tax = Convert.ToDouble(tax);
			Surcharge = Convert.ToDouble(surcharge);
			Freight = Convert.ToDouble(freight);
			Total = Convert.ToDouble(total);
			Label = StringHelper.Clean(label);
			Description = StringHelper.Clean(description);
			StartDate = startDate;
			EndDate = endDate;
			Hours = Convert.ToDouble(hours);
			IsOptional = isOptional;
			Reference = reference;
		}

		[ColumnOrder(Order = 0)]
		public ushort Quantity
		{
			get { return _quantity; }
			set { _quantity = value; }
		}

		[ColumnOrder(Order = 1)]
		public string UnitName
		{
			get { return _unitName; }
			set { _unitName = value; }
		}

		[ColumnOrder(Order = 2)]
		public ushort SecondaryQuantity
		{
			get { return _secondaryQuantity; }
			set { _secondaryQuantity = value; }
		}

		[ColumnOrder(Order = 3)]
		public double Cost
		{
			get { return _cost; }
			set { _cost = value; }
		}

		[ColumnOrder(Order = 4)]
		public double Retail
		{
			get { return _retail; }
			set { _retail = value; }
		}

		[ColumnOrder(Order = 5)]
		public double Tax
		{
			get { return _tax; }
			set { _tax = value; }
		}

		[ColumnOrder(Order = 6)]
		public double Surcharge
		{
			get { return _surcharge; }
			set { _surcharge = value; }
		}

		[ColumnOrder(Order = 7)]
		public double Freight
		{
			get { return _freight; }
			set { _freight = value; }
		}

		[ColumnOrder(Order = 8)]
		public double Total
		{
			get { return _total; }
			set { _total = value; }
		}

		[ColumnOrder(Order = 9)]
		public string Label
		{
			get { return _label; }
			set { _label = value; }
		}

		[ColumnOrder(Order = 10)]
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		[ColumnOrder(Order = 11)]
		public DateTime StartDate
		{
			get { return _startDate; }
			set { _startDate = value; }
		}

		[ColumnOrder(Order = 12)]
		public DateTime EndDate
		{
			get { return _endDate; }
			set { _endDate = value; }
		}

		[ColumnOrder(Order = 13)]
		public double Hours
		{
			get { return _hours; }
			set { _hours = value; }
		}

		[ColumnOrder(Order = 14)]
		public bool IsOptional
		{
			get { return _isOptional; }
			set { _isOptional = value; }
		}

		[ColumnOrder(Order = 15)]
		public short LineType
		{
			get { return _lineType; }
			set { _lineType = value; }
		}

		[ColumnOrder(Order = 16)]
		public string QuantityText
		{
			get { return _quantityText; }
			set { _quantityText = value; }
		}

		[ColumnOrder(Order = 17)]
		public string Comment
		{
			get { return _comment; }
			set { _comment = value; }
		}

		[ColumnOrder(Order = 18)]
		public string Reference
		{
			get { return _reference; }
			set { _reference = value; }
		}

		int IComparable<QuoteLine>.CompareTo(QuoteLine other)
		{
			// Orders by Id, then by Quantity when the ids are equal.
			int result = Id.CompareTo(other.Id);
			if (result == 0)
			{
				result = Quantity.CompareTo(other.Quantity);
			}
			return result;
		}

		/// <summary>
		/// These write-only setters are marked JsonIgnore, so Newtonsoft.Json neither reads nor
		/// writes them; only code sets them.
		/// </summary>
		[JsonIgnore]
		public int QuantityValue
		{
			set
			{
				// The cast keeps only the low 16 bits in an unchecked context: 70000 becomes 4464
				// and -1 becomes 65535.
				Quantity = (ushort)value;
			}
		}

		[JsonIgnore]
		public int SecondaryQuantityValue
		{
			set
			{
				SecondaryQuantity = (ushort)value;
			}
		}

		[JsonIgnore]
		public decimal CostValue
		{
			set
			{
				Cost = Convert.ToDouble(value);
			}
		}

		[JsonIgnore]
		public decimal RetailValue
		{
			set
			{
				Retail = Convert.ToDouble(value);
			}
		}

		[JsonIgnore]
		public decimal FreightValue
		{
			set
			{
				Freight = Convert.ToDouble(value);
			}
		}

		[JsonIgnore]
		public decimal SurchargeValue
		{
			set
			{
				Surcharge = Convert.ToDouble(value);
			}
		}

		[JsonIgnore]
		public decimal TaxValue
		{
			set
			{
				Tax = Convert.ToDouble(value);
			}
		}

		[JsonIgnore]
		public decimal TotalValue
		{
			set
			{
				Total = Convert.ToDouble(value);
			}
		}

		[JsonIgnore]
		public decimal? HoursValue
		{
			set
			{
				// A null hours value is stored as 0.
				Hours = Convert.ToDouble(value.GetValueOrDefault());
			}
		}

		[JsonIgnore]
		public string LabelValue
		{
			set
			{
				Label = StringHelper.Clean(value);
			}
		}

		[JsonIgnore]
		public string DescriptionValue
		{
			set
			{
				Description = StringHelper.Clean(value);
			}
		}

		public void SetOwner(Product owner)
		{
			// Only the first non-null owner is kept and later calls are ignored, but a call with
			// null leaves the slot open for a later owner.
			if (_owner == null)
			{
				_owner = owner;
			}
		}

		/// <summary>
		/// The owner's price is formatted with two decimals, so 12.5 appears as "$12.50" after the
		/// quantity text.
		/// </summary>
		public string QuantityPriceText => DisplayQuantity + " $" + _owner.ComputePrice(this).ToString("0.00");

		public string DisplayQuantity
		{
			get
			{
				if (StringHelper.IsNullOrEmpty(QuantityText))
				{
					string text = UnitName;
					foreach (UnitOfMeasure unit in UnitOfMeasure.Units)
					{
						// For a matching unit code, quantities of 1001 and up drop 1000 before the
						// plural, so 1005 shows "5" and the plural. Quantities from 2 to 1000 show
						// the number and the plural, and 0 or 1 show the singular alone. An
						// unmatched code returns the raw UnitName.
						if (unit.Code == text)
						{
							if (Quantity >= 1001)
							{
								text = (Quantity - 1000) + " " + unit.Plural;
								break;
							}
							if (Quantity > 1)
							{
								text = Quantity + " " + unit.Plural;
								break;
							}
							text = unit.Singular;
							break;
						}
					}
					return text;
				}
				return QuantityText;
			}
			set
			{
				// Assigning the text already displayed leaves QuantityText unchanged, so the
				// computed form stays in use.
				if (value != DisplayQuantity)
				{
					QuantityText = value;
				}
			}
		}

		public string LineTypeName
		{
			get
			{
				// Only 0, 1 and 1000 have fixed names; any other value reads as "Set" plus the
				// number, for example 5 gives "Set 5".
				if (LineType == 0)
				{
					return "Base";
				}
				if (LineType == 1)
				{
					return "Case";
				}
				if (LineType == 1000)
				{
					return "New";
				}
				return "Set " + LineType;
			}
		}
	}
}
