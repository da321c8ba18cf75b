using System;
using System.Collections.Generic;
using System.Linq;
using GalriVan;

namespace GarneVel
{
	/// <summary>
	/// A name-to-Guid map as two parallel lists, a form JSON writes and reads without a
	/// dictionary converter. A null map leaves both lists null.
	/// </summary>
	public class D_bhSbVYjULnUjWWfU
	{
		public D_bhSbVYjULnUjWWfU() { }

		public D_bhSbVYjULnUjWWfU(KeyedFlags<Guid> map)
		{
			if (map == null)
				return;
			this.Keys = map.Keys.ToList();
			this.Values = map.Values.ToList();
		}

		public List<string> Keys { get; set; }
		public List<Guid> Values { get; set; }
	}
}
