/*
 * Holds the main, bar and effect images of one milestone marker, with read-only access to its
 * index and unlocked state. Unlock shows or hides the effect image and sets the flag, and Update
 * spins that image each frame while the flag is set.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (RectTransform))]
public class MileStone : MonoBehaviour
{
  [SerializeField]
  private Image mImageMain;
  [SerializeField]
  private Image mImageBar;
  [SerializeField]
  private Image mImageEffect;
  [SerializeField]
  private RectTransform mRectTransform;
  [SerializeField]
  private float mRotationRate;
  /// <summary>
  /// Set only from the inspector; nothing here changes it.
  /// </summary>
  [SerializeField]
  private int mIndex;
  /// <summary>
  /// Serialized, so a marker can start unlocked without calling Unlock.
  /// </summary>
  [SerializeField]
  private bool mUnlocked;

  public RectTransform rectTransform
  {
    get
    {
      return this.mRectTransform;
    }
  }

  public Image MainImage
  {
    get
    {
      return this.mImageMain;
    }
  }

  public int Index
  {
    get
    {
      return this.mIndex;
    }
  }

  public bool Unlocked
  {
    get
    {
      return this.mUnlocked;
    }
  }

  /// <summary>
  /// The effect image spins only while unlocked, at mRotationRate degrees per second around z.
  /// </summary>
  private void Update()
  {
    if (this.mImageEffect == null || !this.mUnlocked)
      return;
    // Scaling by deltaTime keeps the spin frame-rate independent: a rate of 90 at 0.02 s per frame
    // turns 1.8 degrees that frame.
    this.mImageEffect.rectTransform.Rotate(0.0f, 0.0f, this.mRotationRate * Time.deltaTime);
  }

  public void SwapSprite(Sprite i_sprite)
  {
    this.mImageMain.sprite = i_sprite;
  }

  public void SwapBarSprite(Sprite i_sprite)
  {
    this.mImageBar.sprite = i_sprite;
  }

  /// <summary>
  /// Without an effect image the unlocked flag is not changed.
  /// </summary>
  public void Unlock(bool i_value)
  {
    if (this.mImageEffect == null)
      return;
    this.mUnlocked = i_value;
    if (i_value)
      this.mImageEffect.gameObject.SetActive(true);
    else
      this.mImageEffect.gameObject.SetActive(false);
  }
}
