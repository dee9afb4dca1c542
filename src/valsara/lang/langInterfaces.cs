/*
 * Contracts for components that redraw their text or sprite when the language changes, each handed
 * the new language with its loaded content.
 */
using UnityEngine;

namespace valsara.lang
{
  public enum langContentType
  {
    setting,
    txt,
    sprite,
  }

  public interface IAutolangTxtLoader
  {
    langMeta Meta { get; }
    void changeLang(SystemLanguage lang, string txt);
  }

  public interface IAutolangSpriteLoader
  {
    string spriteName { get; }
    void changeLang(SystemLanguage lang, Sprite sprite);
  }
}
