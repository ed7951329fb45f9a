/*
 * Drives one coin through its states GoToPoint, AtPoint, Throwed and Dead. It starts frozen in
 * place; Launch ties it to a Level, shows the swipe hint and may throw it at once, Throw frees
 * horizontal motion, and FixedUpdate calls Dead once a thrown coin leaves the screen, which asks
 * the level for a replacement and destroys this one.
 */
#region Using Block
using JalsaZo.Interface;
using JalsaZo.Numbers;
using UnityEngine;
using static Storage.Constants;
using static Storage.Enums;
#endregion

public class Ball : MonoBehaviour
{
    #region Main Variables
    [HideInInspector]
    public Rigidbody2D myRigidbody;
    [HideInInspector]
    public BallState myState;
    private Level myLevel;
    #endregion

    #region MonoBehaviour
    private void Start()
    {
        myRigidbody = GetComponent<Rigidbody2D>();
        // The coin cannot move at all until Throw releases the X axis.
        myRigidbody.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
        myState = BallState.GoToPoint;
    }

    private void FixedUpdate()
    {
        // Only thrown coins are checked, so a coin waiting at its point is never killed for being
        // off screen.
        if (myState == BallState.Throwed && xScreen.OutOfScreen(this.gameObject, Vector2.right, xScreen.OutOfScreenType.AxisX, xScreen.ScreenSide.RightOrBottom, false))
            Dead();
    }
    #endregion

    #region Controllers
    /// <summary>
    /// Запуск монеты на арену
    /// </summary>
    public void Launch(Level MyLevel)
    {
        myLevel = MyLevel;
        myState = BallState.AtPoint;
        TutorialController.Instance.ShowTutorial(myLevel.transform, new Vector3(0, -1.5f), 0, TutorialHandType.Swipe, true);
        if (myLevel.GetUpgradeParam(UpgradeType.Speed) > 1 || MapController.Instance.InRush)
        {
            // Rush uses a fixed 0.26, above MaxThrowForce. Otherwise Lerp clamps t = upgrade - 1
            // to 0..1: an upgrade of 1.5 gives 0.025 + 0.5 × 0.2 = 0.125, and 2 or more gives
            // 0.225.
            float Speed = MapController.Instance.InRush ? 0.26f : Mathf.Lerp(MinThrowForce, MaxThrowForce, myLevel.GetUpgradeParam(UpgradeType.Speed) - 1);
            myLevel.ThrowBall(Speed);
        }
        if (MapController.Instance.InRush)
        {
            Instantiate(MapController.Instance.RushFlamePrefab, transform.position, Quaternion.identity).SendMessage("Set", transform, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Дает опрокинуть кегли
    /// </summary>
    public void Throw()
    {
        myRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePositionY;
        myState = BallState.Throwed;
    }

    /// <summary>
    /// Умирает и подсавляет новый
    /// </summary>
    public void Dead()
    {
        myState = BallState.Dead;
        myLevel.ShowRateUs();
        myLevel.GenerateBall();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Окончательно переносит монету на рандомный X
    /// </summary>
    public void SetMyFakeActivity()
    {
        transform.localPosition = new Vector2(UnityEngine.Random.Range(-72f, 486f), transform.localPosition.y);
    }
    #endregion
}
