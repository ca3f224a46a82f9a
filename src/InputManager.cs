using UnityEngine;

public class InputManager : MonoBehaviour
{

    //swiping
    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;

    void Update()
    {
        UpdateTouchSwipe();
    }

    public void UpdateTouchSwipe()
    {
        if (Input.touches.Length > 0)
        {
            Touch t = Input.GetTouch(0);
            if (t.phase == TouchPhase.Began)
            {
                //save began touch 2d point
                firstPressPos = new Vector2(t.position.x, t.position.y);
            }

            if (t.phase == TouchPhase.Ended)
            {
                //save ended touch 2d point
                secondPressPos = new Vector2(t.position.x, t.position.y);

                //create vector from the two points
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                //normalize the 2d vector
                currentSwipe.Normalize();

                CheckDirection(currentSwipe);
            }

        }
    }

    public void UpdateMouseSwipe()
    {
        if (Input.GetMouseButtonDown(0))
        {
            //save began touch 2d point
            firstPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }

        if (Input.GetMouseButtonUp(0))
        {
            //save ended touch 2d point
            secondPressPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            //create vector from the two points
            currentSwipe = new Vector2(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

            //normalize the 2d vector
            currentSwipe.Normalize();

            CheckDirection(currentSwipe);
        }
    }

    private void CheckDirection(Vector2 currentSwipe)
    {

        //swipe up
        if (currentSwipe.y > 0 && currentSwipe.x > -0.5f &&
            currentSwipe.x < 0.5f)
        {
            Debug.Log("up swipe");
        }

        //swipe down
        if (currentSwipe.y < 0 && currentSwipe.x > -0.5f &&
            currentSwipe.x < 0.5f)
        {
            GameManager.Instance.CurrentSurfer.OnSwipeDown();
        }

        //swipe left
        if (currentSwipe.x < 0 && currentSwipe.y > -0.5f &&
            currentSwipe.y < 0.5f)
        {
            GameManager.Instance.CurrentSurfer.OnSwipeLeft();
        }

        //swipe right
        if (currentSwipe.x > 0 && currentSwipe.y > -0.5f &&
            currentSwipe.y < 0.5f)
        {
            GameManager.Instance.CurrentSurfer.OnSwipeRight();
        }
    }
}
