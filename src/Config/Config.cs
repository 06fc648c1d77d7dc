/*
 * Flight settings shared by the map tools.
 */
namespace HostShare.Config {
	public class Config {
		public static Config Instance { get; } = new Config();

		/// <summary>
		/// Extra height in metres above the lowest safety altitude.
		/// </summary>
		public double SafeAlt { get; set; } = 30;
	}
}
