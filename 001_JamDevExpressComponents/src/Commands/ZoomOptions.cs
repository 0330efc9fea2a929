/*
 * Holds a zoom request: a percentage and whether to reset, zoom in or zoom out.
 */
namespace Jam.DevExpressComponents.Commands {

	public enum ZoomMode {
		Reset,
		ZoomIn,
		ZoomOut
	}

	public class ZoomOptions {

		public double Percent {
			get;
			set;
		}

		public ZoomMode Mode {
			get;
			set;
		}
	}
}
