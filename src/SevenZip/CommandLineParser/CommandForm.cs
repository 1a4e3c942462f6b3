/*
 * Pairs a command ID string with whether strings may follow it.
 */
namespace SevenZip.CommandLineParser {
	public class CommandForm {
		public string IDString = "";
		public bool PostStringMode = false;
		public CommandForm(string idString, bool postStringMode) {
			IDString = idString;
			PostStringMode = postStringMode;
		}
	}
}
