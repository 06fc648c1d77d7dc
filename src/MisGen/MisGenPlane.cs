/*
 * A MisGenBase subclass that overrides DoGen and inherits the shared break state and the
 * coordinate formatting.
 */
using GMap.NET;
using System.Collections.Generic;
using HostShare.ViewModels;
using Component.GIS;

namespace HostShare.MisGen {
	public class MisGenPlane : MisGenBase {
		public MisGenPlane() : base() {
		}

		public override List<string> DoGen() {
			return null;
		}
	}
}
