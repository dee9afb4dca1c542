/*
 * Swaps sprites per language by looking them up by name in the current language's sprite set, so
 * every language's sprites must share names. The langSpriteLoader component registers with the
 * manager, which pushes replacements to it on each change. langSpriteLoaderAry replaces array
 * elements in place, once at initarize and again on every OnChangeLangage.
 */
using UnityEngine;
using UnityEngine.UI;

public class langSpriteLoader : MonoBehaviour,valsara.lang.IAutolangSpriteLoader
{
  public string spriteName
  {
    get
    {
      // An Image takes precedence. The name is read from the sprite currently shown, so after a
      // swap it is the replacement's name.
      if (this.imgRender != null)
      {
        return this.imgRender.sprite.name;
      }

      return this.sRender.sprite.name;
    }
  }

  private SpriteRenderer sRender;
  private Image          imgRender;

  private void Awake()
  {
    this.imgRender = this.GetComponent<Image>();
    if (this.imgRender == null)
    {
      this.sRender = this.GetComponent<SpriteRenderer>();
    }
  }

  private void Start()
  {
    languageManager.Instance.setLoader(this);
    changeLang(languageManager.Instance.langage, languageManager.Instance.getSprite(this.spriteName));
  }

  public void changeLang(SystemLanguage lang, Sprite sprite)
  {
    // A null sprite means the current language has no sprite of that name, so the current sprite
    // is kept.
    if (sprite == null)
    {
      return;
    }

    if (this.imgRender != null)
    {
      this.imgRender.sprite = sprite;
    }
    else
    {
      this.sRender.sprite = sprite;
    }
  }
}

public class langSpriteLoaderAry
{
  private Sprite[] souces;

  public void initarize(ref Sprite[] souces)
  {
    // Only the array reference is kept, so replacements land in the caller's array elements, not
    // in a new array.
    this.souces = souces;
    languageManager.Instance.OnChangeLangage += this.change;
    change(languageManager.Instance.langage, languageManager.Instance.langageIdx);
  }

  private void change(SystemLanguage lang, int langIdx)
  {
    for (int i = 0; i < this.souces.Length; ++i)
    {
      if (this.souces[i] == null)
      {
        continue;
      }

      var sp = languageManager.Instance.getSprite(this.souces[i].name);

      if (sp != null)
      {
        this.souces[i] = sp;
      }
    }
  }
}
