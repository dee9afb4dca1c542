/*
 * Shared lazily loaded texts for langMeta ids 2, 6 and 7, each returning the current language's
 * string, plus an asset-folder path constant.
 */
using valsara.lang;

public static class nekoLangs
{
  public readonly static string XML_ROOT_LANG_PATH = "Assets/6_xml/Resources/languageData/";

  public readonly static langTxtLoaderInScript SHARE_TXT = new langTxtLoaderInScript(new langMeta(2));

  public readonly static langTxtLoaderInScript PLEASE_WAIT = new langTxtLoaderInScript(new langMeta(6));
  public readonly static langTxtLoaderInScript ERR_NO_NETWORK_MSG = new langTxtLoaderInScript(new langMeta(7));
}
