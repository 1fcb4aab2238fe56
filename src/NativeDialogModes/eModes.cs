/*
 * Lists two dialog modes, which take the implicit values 0 and 1.
 */
namespace NativeDialogModes
{
	public enum eModes {
		WEBVIEW_DIALOG_MODE,
		FAST_APP_SWITCH_SHARE_DIALOG,
	}
}
