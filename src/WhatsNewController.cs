/*
 * Builds a paged carousel of news cards, three per page, with one indicator icon per page, and
 * slides between pages on horizontal mouse swipes. Awake creates and fills the pages,
 * UpdateMouseSwipe turns a press-release drag into a direction, and CheckDirection sets one of two
 * page-change flags. Update animates the current page out and its neighbor in until the current
 * page settles, then moves the index and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WhatsNewController : MonoBehaviour
{
  public Text _title;
  public string _tittleString;
  public Text _msg;
  public string _msgString;
  public GameObject _newsItem;
  public GameObject _grid;
  public GameObject _gridPage;
  public GameObject _gridPageIcon;
  public List<WhatsNewCard> _listWhatsNew;
  private List<GameObject> _pagesSpawneds;
  private List<GameObject> _pagesIconsSpawneds;
  /// <summary>
  /// X offset for pages not being shown: waiting pages sit at 1720, and pages left behind at -1720.
  /// </summary>
  private float _xDistance = 1720f;
  private float _gapAnimation = 2f;
  private bool _changePageUP;
  private bool _changePageDown;
  private float _xPosition;
  private float _currentVelocity;
  private float _realDeltaTime;
  private float _realTimeLastFrame;
  private int _pagesActived;
  private int _pageIndexNow;
  private bool _endPageChange;
  private Vector2 firstPressPos;
  private Vector2 secondPressPos;
  private Vector2 currentSwipe;

  private void Awake()
  {
    this._pagesSpawneds = new List<GameObject>();
    this._pagesIconsSpawneds = new List<GameObject>();
    // Three cards per page, rounded up: 7 cards give 3 pages, and 0 cards give none, which leaves
    // the carousel empty.
    this._pagesActived = Mathf.CeilToInt(this._listWhatsNew.Count / 3f);
    this._pageIndexNow = 0;
    for (int index = 0; index < this._pagesActived; ++index)
    {
      GameObject pageIcon = Object.Instantiate<GameObject>(this._gridPageIcon);
      pageIcon.transform.parent = this._gridPage.transform;
      pageIcon.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
      pageIcon.GetComponent<RectTransform>().localScale = Vector3.one;
      this._pagesIconsSpawneds.Add(pageIcon);
      GameObject page = Object.Instantiate<GameObject>(this._grid);
      page.transform.parent = this.transform;
      page.GetComponent<RectTransform>().localScale = Vector3.one;
      this._pagesSpawneds.Add(page);
      if (index == 0)
      {
        pageIcon.GetComponent<CanvasGroup>().alpha = 1f;
        // Only the first page starts centered with a fully opaque icon; the rest wait at the right
        // offset with dimmed icons.
        page.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -100f);
      }
      else
      {
        pageIcon.GetComponent<CanvasGroup>().alpha = 0.2f;
        page.GetComponent<RectTransform>().anchoredPosition = new Vector2(this._xDistance, -100f);
      }
    }
    for (int index = 0; index < this._listWhatsNew.Count; ++index)
    {
      GameObject newsItem = Object.Instantiate<GameObject>(this._newsItem);
      // Card i goes to page i / 3 rounded down, so card 4 lands on page 1.
      newsItem.transform.parent = this._pagesSpawneds[Mathf.FloorToInt(index / 3f)].transform;
      newsItem.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
      newsItem.GetComponent<RectTransform>().localScale = Vector3.one;
      // The card prefab needs an Image and at least two Text children; the first Text gets the
      // name and the second the message.
      newsItem.GetComponentInChildren<Image>().sprite = this._listWhatsNew[index]._image;
      newsItem.GetComponentsInChildren<Text>()[0].text = this._listWhatsNew[index]._name;
      newsItem.GetComponentsInChildren<Text>()[1].text = this._listWhatsNew[index]._msg;
    }
  }

  private void Start()
  {
  }

  private void Update()
  {
    // The delta comes from real time, so the slide keeps moving when Time.timeScale is 0; on the
    // first frame the delta is the whole time since startup.
    this._realDeltaTime = Time.realtimeSinceStartup - this._realTimeLastFrame;
    this._realTimeLastFrame = Time.realtimeSinceStartup;
    this.UpdateMouseSwipe();
    if (this._changePageUP)
    {
      // At the last page a left swipe is dropped by clearing the flag.
      if (this._pageIndexNow + 1 >= this._pagesActived)
      {
        this._changePageUP = false;
        return;
      }
      Vector2 localPosition1 = this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition;
      // Both pages are damped with the same velocity variable, each toward its own target, with a
      // 0.2 second smoothing time.
      localPosition1.x = Mathf.SmoothDamp(localPosition1.x, -this._xDistance, ref this._currentVelocity, 0.2f, float.PositiveInfinity, this._realDeltaTime);
      this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition = localPosition1;
      this._pagesIconsSpawneds[this._pageIndexNow].GetComponent<CanvasGroup>().alpha = 0.2f;
      Vector2 localPosition2 = this._pagesSpawneds[this._pageIndexNow + 1].GetComponent<RectTransform>().localPosition;
      localPosition2.x = Mathf.SmoothDamp(localPosition2.x, 0.0f, ref this._currentVelocity, 0.2f, float.PositiveInfinity, this._realDeltaTime);
      this._pagesSpawneds[this._pageIndexNow + 1].GetComponent<RectTransform>().localPosition = localPosition2;
      this._pagesIconsSpawneds[this._pageIndexNow + 1].GetComponent<CanvasGroup>().alpha = 1f;
      // The slide is done when the outgoing page is between -1722 and -1718; only then does the
      // index move on.
      if (this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition.x <= -(this._xDistance - this._gapAnimation) && this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition.x >= -(this._xDistance + this._gapAnimation))
      {
        ++this._pageIndexNow;
        this._changePageUP = false;
      }
    }
    if (!this._changePageDown)
      return;
    // At the first page a right swipe is dropped.
    if (this._pageIndexNow - 1 < 0)
    {
      this._changePageDown = false;
      return;
    }
    Vector2 localPosition3 = this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition;
    localPosition3.x = Mathf.SmoothDamp(localPosition3.x, this._xDistance, ref this._currentVelocity, 0.2f, float.PositiveInfinity, this._realDeltaTime);
    this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition = localPosition3;
    this._pagesIconsSpawneds[this._pageIndexNow].GetComponent<CanvasGroup>().alpha = 0.2f;
    Vector2 localPosition4 = this._pagesSpawneds[this._pageIndexNow - 1].GetComponent<RectTransform>().localPosition;
    localPosition4.x = Mathf.SmoothDamp(localPosition4.x, 0.0f, ref this._currentVelocity, 0.2f, float.PositiveInfinity, this._realDeltaTime);
    this._pagesSpawneds[this._pageIndexNow - 1].GetComponent<RectTransform>().localPosition = localPosition4;
    this._pagesIconsSpawneds[this._pageIndexNow - 1].GetComponent<CanvasGroup>().alpha = 1f;
    // Mirrors the forward case and keeps animating until the outgoing page is between 1718 and
    // 1722.
    if (this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition.x < this._xDistance - this._gapAnimation || this._pagesSpawneds[this._pageIndexNow].GetComponent<RectTransform>().localPosition.x > this._xDistance + this._gapAnimation)
      return;
    --this._pageIndexNow;
    this._changePageDown = false;
  }

  public void UpdateMouseSwipe()
  {
    if (Input.GetMouseButtonDown(0))
      this.firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    if (!Input.GetMouseButtonUp(0))
      return;
    this.secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    this.currentSwipe = new Vector2(this.secondPressPos.x - this.firstPressPos.x, this.secondPressPos.y - this.firstPressPos.y);
    // Normalizing keeps only the direction; a drag too short to normalize becomes zero and matches
    // no direction.
    this.currentSwipe.Normalize();
    this.CheckDirection(this.currentSwipe);
  }

  private void CheckDirection(Vector2 currentSwipe)
  {
    // Up and down swipes are only logged.
    if (currentSwipe.y > 0.0 && currentSwipe.x > -0.5 && currentSwipe.x < 0.5)
      Debug.Log("up swipe");
    if (currentSwipe.y < 0.0 && currentSwipe.x > -0.5 && currentSwipe.x < 0.5)
      Debug.Log("down swipe");
    // Left means x is negative and y is strictly between -0.5 and 0.5; a drag of (-300, 100)
    // normalizes to about (-0.95, 0.32). It advances a page only when no slide is running.
    if (currentSwipe.x < 0.0 && currentSwipe.y > -0.5 && currentSwipe.y < 0.5 && (!this._changePageUP && !this._changePageDown))
    {
      Debug.Log("left swipe");
      this._changePageUP = true;
    }
    // Right needs x positive, y strictly between -0.5 and 0.5 and no slide running, so a left
    // swipe that just set _changePageUP skips this check.
    if (currentSwipe.x <= 0.0 || currentSwipe.y <= -0.5 || (currentSwipe.y >= 0.5 || this._changePageUP) || this._changePageDown)
      return;
    Debug.Log("right swipe");
    this._changePageDown = true;
  }
}
