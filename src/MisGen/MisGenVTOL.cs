/*
 * A MisGenBase subclass that overrides DoGen and inherits the shared break state and the
 * coordinate formatting.
 */
using System.Collections.Generic;
using HostShare.ViewModels;
using GMap.NET;
using Component.GIS;

namespace HostShare.MisGen {
	public class MisGenVTOL : MisGenBase {
		public MisGenVTOL() {
		}

		public override List<string> DoGen() {
			return default;
		}
	}
}
