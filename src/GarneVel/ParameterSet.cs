using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GarneVel
{
	/// <summary>
	/// A value noted at a stream position while a record is read or written, to be assigned to
	/// the named property once the whole record has been processed.
	/// </summary>
	public class ParameterSet
	{
		public long Position;
		public string Name;
		public object Value;

		/// <summary>The sets noted up to the current position of the stream.</summary>
		public static List<ParameterSet> GetList(Stream stream, List<ParameterSet> sets)
		{
			if (sets == null)
				return new List<ParameterSet>();
			return sets.Where(p => p.Position <= stream.Position).ToList();
		}

		/// <summary>Assigns each set noted up to the stream's position to its property of target.</summary>
		public static void Apply(string context, Stream stream, List<ParameterSet> sets, object target)
		{
			foreach (ParameterSet set in GetList(stream, sets))
			{
				var property = target.GetType().GetProperty(set.Name);
				if (property == null)
					throw new Exception(context + "no property " + set.Name + " on " + target.GetType().Name);
				property.SetValue(target, set.Value, null);
			}
		}
	}
}
