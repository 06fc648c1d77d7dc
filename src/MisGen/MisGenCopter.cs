/*
 * A MisGenBase subclass that overrides DoGen and inherits the shared break state and the
 * coordinate formatting.
 */
using System.Collections.Generic;
using HostShare.ViewModels;
using GMap.NET;
using Component.GIS;

namespace HostShare.MisGen {
	public class MisGenCopter : MisGenBase {
		public MisGenCopter() {
		}

		public override List<string> DoGen() {
			return default;
		}
	}
}
