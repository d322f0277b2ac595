/*
 * Shared strings: MsgButton returns a one-entry array of button labels.
 */
namespace VellaLin
{
	// 共通文字列を別ファイルにしておく

	internal class Common
	{
		public Common()
		{
		}

		private static readonly string[] msgButton = { "OK" };
		public static string[] MsgButton
		{
			get { return Common.msgButton; }
		}
	}
}
