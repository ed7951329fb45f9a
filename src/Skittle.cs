/*
 * Runs one breakable skittle from spawn to removal. Awake holds it frozen with its collider off,
 * and PutToFloor later makes it physical. A Ball collision starts a one-shot coroutine that reads
 * the level's ball speed as Param; for Dynamite, Burger and Bank, plain movement while the level
 * allows auto-hits also starts it. The coroutine launches the skittle, moves non-Bowling types to
 * another physics layer and picks each type's outcome by comparing Param to fixed thresholds: a
 * crack sprite, shattered fragments, an effect or an Interface button. Every hit then pays out
 * through GiveReward, which adds coins at most once; off-screen skittles pay out with no fly
 * label.
 */
using JalsaZo.Interface;
using JalsaZo.Numbers;
using JalsaZo.Physics;
using JalsaZo.Transform;
using static Storage.Enums;
using static Storage.Structs;
using System.Collections;
using UnityEngine;

public class Skittle : MonoBehaviour
{
    #region Settings

    /// <summary>
    /// Chooses the case in Coroutine_DoMyBehavior and, in Awake, whether forceBreak is set.
    /// </summary>
    [Header("Main Settings")]
    public SkittleType MyType;

    /// <summary>
    /// Set at the start of the hit coroutine; DoMyBehavior checks it so the coroutine runs only
    /// once per skittle.
    /// </summary>
    private bool myBehaviorStarted;
    private Level myLevel;
    private PolygonCollider2D myCollision;
    private SpriteRenderer myRenderer;
    private bool rewardReceived;
    private bool forceBreak;

    /// <summary>
    /// Crack sprite sets used by DrawBreak. Index 0 is used by every type except Bowling and Cup,
    /// and index 1 by Melon, Bank, Burger and Barrel, so those types need two entries.
    /// </summary>
    [Header("Broken Settings")]
    public BreakSkittlePreset[] Broken;

    [HideInInspector]
    public Rigidbody2D myRigidbody;

    #endregion

    #region MainCallbacks
    /// <summary>
    /// Position and rotation stay frozen and the collider stays off until PutToFloor, so neither
    /// gravity nor the ball moves a skittle that is still in its set. myLevel is found up the
    /// hierarchy, so a skittle has to sit under a Level.
    /// </summary>
    private void Awake()
    {
        myRigidbody = GetComponent<Rigidbody2D>();
        myLevel = GetComponentInParent<Level>();
        myCollision = GetComponent<PolygonCollider2D>();
        myRenderer = GetComponent<SpriteRenderer>();

        myRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation | RigidbodyConstraints2D.FreezePosition;
        myCollision.enabled = false;

        forceBreak = MyType == SkittleType.Dynamite || MyType == SkittleType.Burger || MyType == SkittleType.Bank;
    }

    /// <summary>
    /// Only colliders tagged Ball start the hit; contacts with the floor or other skittles are
    /// ignored here.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D Other)
    {
        if (Other.collider.CompareTag("Ball"))
        {
            DoMyBehavior(Other.collider);
        }
    }

    /// <summary>
    /// A forceBreak skittle breaks as if hit once it moves faster than 0.1 units per second while
    /// the ball is thrown and canAutoHitSkittles is on. Each hit coroutine turns that flag on, so a
    /// knocked neighbour can set these skittles off.
    /// </summary>
    private void FixedUpdate()
    {
        if (forceBreak && myLevel.MyBall.myState == BallState.Throwed && myLevel.canAutoHitSkittles)
        {
            if (myRigidbody.velocity.magnitude > 0.1f)
                DoMyBehavior(myLevel.MyBall.GetComponent<Collider2D>());
        }

        // Leaving the screen on the checked side removes the skittle but still pays its reward,
        // without a label.
        if (xScreen.OutOfScreen(gameObject, Vector2.right, xScreen.OutOfScreenType.AxisX, xScreen.ScreenSide.RightOrBottom))
        {
            ForceDestroy();
        }
    }
    #endregion

    #region MainMethods

    /// <summary>
    /// StartCoroutine runs the body up to its first yield at once, so myBehaviorStarted is already
    /// true when this returns and a second contact in the same frame is ignored. The ball speed
    /// passed here stays fixed for the whole outcome.
    /// </summary>
    private void DoMyBehavior(Collider2D Ball)
    {
        if (!myBehaviorStarted)
        {
            StartCoroutine(Coroutine_DoMyBehavior(Ball, myLevel.ballSpeed));
        }
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame. Code after a Destroy(gameObject) in a
    /// case, including the fade and GiveReward below the switch, therefore still runs on this
    /// skittle.
    /// </summary>
    private IEnumerator Coroutine_DoMyBehavior(Collider2D Ball, float Param)
    {
        Vector2 MyScreenPos = transform.ScreenPosition();

        myBehaviorStarted = true;
        myLevel.canAutoHitSkittles = true;

        if (MyType != SkittleType.Bowling)
            ChangePhysicLayer();

        // Only skittles whose screen y lies within 100 beyond the bottom or top edge get the jump
        // and damage outcome; for example, -100 to 2020 qualifies when Screen.height is 1920. The
        // rest go to the else branch.
        if (MyScreenPos.y >= -100 && MyScreenPos.y <= Screen.height + 100)
        {
            Jump(Ball, Param);

            switch (MyType)
            {
                #region Only Damage

                // Pins take a push of Param × 100 within radius 10. They keep colliding through a
                // 0.01 s wait and then lose their collider.
                case SkittleType.Bowling:
                    xRigidbody2D.AddExplosionForce(myRigidbody, Param * 100.0f, transform.position, 10);

                    yield return new WaitForSeconds(0.01f);

                    myCollision.enabled = false;

                    break;

                // Bottle: above 0.16 it shatters into a random AllBreakableBottles prefab, from
                // just above 0.07 up to 0.16 it shows crack sprite 0, and at 0.07 or less it only
                // jumps.
                case SkittleType.Bottle:
                    if (Param > 0.16f)
                    {
                        transform.SetParent(null);

                        GameObject MyParticles = Instantiate(MapController.Instance.AllBreakableBottles[Random.Range(0, MapController.Instance.AllBreakableBottles.Length)], transform);
                        MyParticles.transform.Reset();

                        // Each pass detaches child 0, so childCount falls by one and the loop ends
                        // once the prefab is empty; every child here needs a Rigidbody2D. Pieces
                        // get 40% of the skittle's velocity, its spin and a push of Param × 10
                        // from its position (for example, 2 at Param 0.2), then fade over 0.5 s.
                        while (MyParticles.transform.childCount > 0)
                        {
                            Rigidbody2D MyRigidbody = MyParticles.transform.GetChild(0).GetComponent<Rigidbody2D>();

                            MyRigidbody.transform.SetParent(null);
                            MyRigidbody.velocity = myRigidbody.velocity * 0.4f;
                            MyRigidbody.angularVelocity = myRigidbody.angularVelocity;
                            xRigidbody2D.AddExplosionForce(MyRigidbody, Param * 10.0f, transform.position, 10);

                            MapController.Instance.StartFading(MyRigidbody.GetComponent<SpriteRenderer>(), 0.5f);
                        }

                        Destroy(gameObject);
                    }
                    else if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                // Melon: above 0.22 a detached, randomly rotated break effect on the skittle's
                // layer lasts 2 s, and the skittle is hidden and loses its collider rather than
                // being destroyed. Above 0.15 it shows crack sprite 1, and above 0.07 sprite 0.
                case SkittleType.Melon:
                    if (Param > 0.22f)
                    {
                        GameObject MyParticles = Instantiate(MapController.Instance.MelonBreakPrefab, transform);
                        MyParticles.transform.Reset();
                        MyParticles.Random2DRotation();
                        MyParticles.transform.SetParent(null);
                        MyParticles.layer = gameObject.layer;

                        Destroy(MyParticles, 2);

                        myRenderer.enabled = false;
                        myCollision.enabled = false;
                    }
                    else
                    if (Param > 0.15f)
                    {
                        DrawBreak(1);
                    }
                    else
                    if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                // Bank never shatters: above 0.25 it shows crack sprite 1 plus a spark effect that
                // lasts 1 s, and above 0.18 crack sprite 0.
                case SkittleType.Bank:
                    if (Param > 0.25f)
                    {
                        DrawBreak(1);

                        Destroy(Instantiate(MapController.Instance.SparkEffectPrefab, transform.position, Quaternion.identity), 1);
                    }
                    else if (Param > 0.18f)
                    {
                        DrawBreak(0);
                    }
                    break;

                // Burger: above 0.17 it shatters with pushes of Param × 9, adding
                // BurgerEffectPrefab only above 0.22. Above 0.12 it shows crack sprite 1 with the
                // effect, and above 0.07 crack sprite 0.
                case SkittleType.Burger:
                    if (Param > 0.17f)
                    {
                        transform.SetParent(null);

                        GameObject MyParticles = Instantiate(MapController.Instance.BurgerBreakablePrefab, transform);
                        MyParticles.transform.Reset();
                        MyParticles.Random2DRotation();

                        while (MyParticles.transform.childCount > 0)
                        {
                            Rigidbody2D MyRigidbody = MyParticles.transform.GetChild(0).GetComponent<Rigidbody2D>();

                            MyRigidbody.transform.SetParent(null);
                            MyRigidbody.velocity = myRigidbody.velocity * 0.4f;
                            MyRigidbody.angularVelocity = myRigidbody.angularVelocity;
                            xRigidbody2D.AddExplosionForce(MyRigidbody, Param * 9.0f, transform.position, 10);

                            MapController.Instance.StartFading(MyRigidbody.GetComponent<SpriteRenderer>(), 0.5f);
                        }

                        Destroy(gameObject);

                        if (Param > 0.22f)
                            Destroy(Instantiate(MapController.Instance.BurgerEffectPrefab, transform.position, Quaternion.identity), 1);
                    }
                    else
                    if (Param > 0.12f)
                    {
                        DrawBreak(1);

                        Destroy(Instantiate(MapController.Instance.BurgerEffectPrefab, transform.position, Quaternion.identity), 1);
                    }
                    else
                    if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                case SkittleType.Dynamite:
                    if (Param > 0.12f)
                    {
                        // Stronger hits pick later prefabs: index 2 above 0.22, index 1 above
                        // 0.17, else 0. The push is Param × (9 + index), so Param 0.2 gives index
                        // 1 and a push of 2.
                        int MyID = Param > 0.22f ? 2 : Param > 0.17f ? 1 : 0;

                        transform.SetParent(null);

                        GameObject MyParticles = Instantiate(MapController.Instance.DynamiteBreakablePrefabs[MyID], transform);
                        MyParticles.transform.Reset();

                        // Children without a Rigidbody2D are only detached and then removed after
                        // 1 s.
                        while (MyParticles.transform.childCount > 0)
                        {
                            Transform TargetTransfom = MyParticles.transform.GetChild(0);
                            Rigidbody2D MyRigidbody = TargetTransfom.GetComponent<Rigidbody2D>();

                            TargetTransfom.SetParent(null);

                            if (MyRigidbody)
                            {
                                MyRigidbody.velocity = myRigidbody.velocity * 0.4f;
                                MyRigidbody.angularVelocity = myRigidbody.angularVelocity;
                                xRigidbody2D.AddExplosionForce(MyRigidbody, Param * (9.0f + MyID), transform.position, 10);

                                MapController.Instance.StartFading(MyRigidbody.GetComponent<SpriteRenderer>(), 0.5f);
                            }
                            else
                            {
                                Destroy(TargetTransfom.gameObject, 1.0f);
                            }
                        }

                        // DynamiteEffectPrefab plays only for shattering hits below 0.17, that is,
                        // Param above 0.12 and under 0.17.
                        if (Param < 0.17)
                            Destroy(Instantiate(MapController.Instance.DynamiteEffectPrefab, transform.position, Quaternion.identity), 1);

                        Destroy(gameObject);
                    }

                    if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                // Phone: above 0.15 it shatters with a push of Param × (9 + index), using prefab
                // index 1 and PhoneEffectPrefab only above 0.22. Above 0.07 it shows crack sprite
                // 0.
                case SkittleType.Phone:
                    if (Param > 0.15f)
                    {
                        int MyID = Param > 0.22f ? 1 : 0;

                        transform.SetParent(null);

                        GameObject MyParticles = Instantiate(MapController.Instance.PhoneBreakablePrefabs[MyID], transform);
                        MyParticles.transform.Reset();

                        while (MyParticles.transform.childCount > 0)
                        {
                            Transform TargetTransfom = MyParticles.transform.GetChild(0);
                            Rigidbody2D MyRigidbody = TargetTransfom.GetComponent<Rigidbody2D>();

                            TargetTransfom.SetParent(null);

                            if (MyRigidbody)
                            {
                                MyRigidbody.velocity = myRigidbody.velocity * 0.4f;
                                MyRigidbody.angularVelocity = myRigidbody.angularVelocity;
                                xRigidbody2D.AddExplosionForce(MyRigidbody, Param * (9.0f + MyID), transform.position, 10);

                                MapController.Instance.StartFading(MyRigidbody.GetComponent<SpriteRenderer>(), 0.5f);
                            }
                            else
                            {
                                Destroy(TargetTransfom.gameObject, 1.0f);
                            }
                        }

                        if (Param > 0.22)
                            Destroy(Instantiate(MapController.Instance.PhoneEffectPrefab, transform.position, Quaternion.identity), 1);

                        Destroy(gameObject);
                    }
                    else if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                #endregion

                #region Damage and Costs

                // Bear: above 0.17 it shatters (index 1 above 0.22), its pieces keep 80% of the
                // skittle's velocity, and BearEffectPrefab plays. Above 0.12 it shows crack sprite
                // 0 with BearLittleEffectPrefab, and above 0.07 crack sprite 0 alone.
                case SkittleType.Bear:
                    if (Param > 0.17f)
                    {
                        int MyID = Param > 0.22f ? 1 : 0;

                        transform.SetParent(null);

                        GameObject MyParticles = Instantiate(MapController.Instance.BearBreakablePrefabs[MyID], transform);
                        MyParticles.transform.Reset();

                        while (MyParticles.transform.childCount > 0)
                        {
                            Rigidbody2D MyRigidbody = MyParticles.transform.GetChild(0).GetComponent<Rigidbody2D>();

                            MyRigidbody.transform.SetParent(null);
                            MyRigidbody.velocity = myRigidbody.velocity * 0.8f;
                            MyRigidbody.angularVelocity = myRigidbody.angularVelocity;
                            xRigidbody2D.AddExplosionForce(MyRigidbody, Param * 10.0f, transform.position, 10);

                            MapController.Instance.StartFading(MyRigidbody.GetComponent<SpriteRenderer>(), 0.5f);
                        }

                        Destroy(Instantiate(MapController.Instance.BearEffectPrefab, transform.position, Quaternion.identity), 1);

                        Destroy(gameObject);
                    }
                    else
                    if (Param > 0.12f)
                    {
                        DrawBreak(0);

                        Destroy(Instantiate(MapController.Instance.BearLittleEffectPrefab, transform.position, Quaternion.identity), 1);
                    }
                    else
                    if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                // Vine: above 0.15 it shatters (index 1 above 0.22), with pieces keeping 80% of
                // the velocity and VineEffectPrefab playing. Above 0.07 it shows crack sprite 0.
                case SkittleType.Vine:
                    if (Param > 0.15f)
                    {
                        int MyID = Param > 0.22f ? 1 : 0;

                        transform.SetParent(null);

                        GameObject MyParticles = Instantiate(MapController.Instance.VineBreakablePrefabs[MyID], transform);
                        MyParticles.transform.Reset();

                        while (MyParticles.transform.childCount > 0)
                        {
                            Rigidbody2D MyRigidbody = MyParticles.transform.GetChild(0).GetComponent<Rigidbody2D>();

                            MyRigidbody.transform.SetParent(null);
                            MyRigidbody.velocity = myRigidbody.velocity * 0.8f;
                            MyRigidbody.angularVelocity = myRigidbody.angularVelocity;
                            xRigidbody2D.AddExplosionForce(MyRigidbody, Param * 10.0f, transform.position, 10);

                            MapController.Instance.StartFading(MyRigidbody.GetComponent<SpriteRenderer>(), 0.5f);
                        }

                        Destroy(Instantiate(MapController.Instance.VineEffectPrefab, transform.position, Quaternion.identity), 1);

                        Destroy(gameObject);
                    }
                    else if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                // Bulb: above 0.17 it shatters (index 1 above 0.22) with the largest fragment push
                // here, Param × 15. Above 0.12 it shows crack sprite 0 with the same
                // BulbEffectPrefab, and above 0.07 crack sprite 0 alone.
                case SkittleType.Bulb:
                    if (Param > 0.17f)
                    {
                        int MyID = Param > 0.22f ? 1 : 0;

                        transform.SetParent(null);

                        GameObject MyParticles = Instantiate(MapController.Instance.BulbBreakablePrefabs[MyID], transform);
                        MyParticles.transform.Reset();
                        MyParticles.Random2DRotation();

                        while (MyParticles.transform.childCount > 0)
                        {
                            Rigidbody2D MyRigidbody = MyParticles.transform.GetChild(0).GetComponent<Rigidbody2D>();

                            MyRigidbody.transform.SetParent(null);
                            MyRigidbody.velocity = myRigidbody.velocity * 0.4f;
                            MyRigidbody.angularVelocity = myRigidbody.angularVelocity;
                            xRigidbody2D.AddExplosionForce(MyRigidbody, Param * 15.0f, transform.position, 10);

                            MapController.Instance.StartFading(MyRigidbody.GetComponent<SpriteRenderer>(), 0.5f);
                        }

                        Destroy(Instantiate(MapController.Instance.BulbEffectPrefab, transform.position, Quaternion.identity), 1);

                        Destroy(gameObject);
                    }
                    else
                    if (Param > 0.12f)
                    {
                        DrawBreak(0);

                        Destroy(Instantiate(MapController.Instance.BulbEffectPrefab, transform.position, Quaternion.identity), 1);
                    }
                    else
                    if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }
                    break;

                // Barrel: above 0.22 BarrelsExplosionPrefab plays and the barrel is destroyed
                // without fragments. Above 0.12 it shows crack sprite 1 with BarrelEffectPrefab,
                // and above 0.07 crack sprite 0. ShowRushButton is called on every on-screen
                // barrel hit, whatever the damage.
                case SkittleType.Barrel:
                    if (Param > 0.22f)
                    {
                        Destroy(Instantiate(MapController.Instance.BarrelsExplosionPrefab, transform.position, Quaternion.identity), 1);

                        Destroy(gameObject);
                    }
                    else
                    if (Param > 0.12f)
                    {
                        DrawBreak(1);

                        Destroy(Instantiate(MapController.Instance.BarrelEffectPrefab, transform.position, Quaternion.identity), 1);
                    }
                    else
                    if (Param > 0.07f)
                    {
                        DrawBreak(0);
                    }

                    Interface.Instance.ShowRushButton();
                    break;

                #endregion

                #region Damage and Rewards

                // Cup gets no crack sprite: a hit calls ShowBonusButton and plays an effect that
                // is kept for 2 s.
                case SkittleType.Cup:
                    Interface.Instance.ShowBonusButton();

                    Destroy(Instantiate(MapController.Instance.CupEffectPrefab, transform.position, Quaternion.identity), 2);
                    break;
                    #endregion
            }

            // Runs after every on-screen case, so even an undamaged skittle fades out over 0.5 s
            // and then pays with a fly label at its screen position.
            MapController.Instance.StartFading(myRenderer, 0.5f);
            GiveReward();
        }
        else
        {
            // Off-screen hits still call the Cup and Barrel buttons before the skittle is removed.
            if (MyType == SkittleType.Cup)
            {
                Interface.Instance.ShowBonusButton();
            }
            else if (MyType == SkittleType.Barrel)
            {
                Interface.Instance.ShowRushButton();
            }

            ForceDestroy();
        }
    }

    /// <summary>
    /// The upward impulse is 1 + Param × 10, with the extra part clamped to 0–6: Param 0.2 gives 3,
    /// and Param 0.6 or more gives 7. Torque is a random value from -0.8 to -0.4 times 2 × Param,
    /// so the skittle spins clockwise; at Param 0.2 that is -0.32 to -0.16. Ignoring the ball and
    /// every floor collider lets the skittle fly past them and fall through the floor.
    /// </summary>
    private void Jump(Collider2D Ball, float Param)
    {
        myRigidbody.AddForce(Vector2.up * (1.0f + Mathf.Clamp(Param * 10, 0, 6)), ForceMode2D.Impulse);
        myRigidbody.AddTorque(Random.Range(-0.8f, -0.4f) * (Param * 2f), ForceMode2D.Impulse);

        Physics2D.IgnoreCollision(Ball, myCollision);

        for (int i = 0; i < myLevel.MyFloor.Length; i++)
        {
            Physics2D.IgnoreCollision(myLevel.MyFloor[i], myCollision);
        }
    }

    private void ForceDestroy()
    {
        GiveReward(false);

        Destroy(gameObject);
    }
    #endregion

    #region CommonMethods

    /// <summary>
    /// Tints the sprite and sets its sorting order. Only when LayerID is 0 or more does it set the
    /// sorting layer to "Level" plus the number (for example, 3 gives Level3); the default -1 keeps
    /// the current layer. It returns this so a caller can chain it after GetComponent.
    /// </summary>
    public Skittle SetMyRender(Color MyColor, int MyOrder, int LayerID = -1)
    {
        myRenderer.color = MyColor;
        myRenderer.sortingOrder = MyOrder;

        if (LayerID >= 0)
        {
            myRenderer.sortingLayerName = string.Format("Level{0}", LayerID);
        }

        return this;
    }

    /// <summary>
    /// Makes a skittle in a set live: its collider turns on, it is reparented to MyParent, every
    /// rigidbody constraint is removed, and sprite masks are ignored.
    /// </summary>
    public void PutToFloor(Transform MyParent)
    {
        myCollision.enabled = true;

        transform.SetParent(MyParent);

        myRigidbody.constraints = RigidbodyConstraints2D.None;
        myRenderer.maskInteraction = SpriteMaskInteraction.None;
    }
    #endregion

    #region PrivateMethods

    /// <summary>
    /// Picks a random sprite from set ID. Broken must have that index, and the set must not be
    /// empty.
    /// </summary>
    private void DrawBreak(int ID)
    {
        myRenderer.sprite = Broken[ID].Sprite[Random.Range(0, Broken[ID].Sprite.Length)];
    }

    /// <summary>
    /// Layer 9 becomes 16, 12 becomes 17, 13 becomes 18, and any other layer becomes 15.
    /// </summary>
    private void ChangePhysicLayer()
    {
        int CurrentLayer = gameObject.layer;
        int NewPhysicLayer = 15;

        switch (CurrentLayer)
        {
            case 9:
                NewPhysicLayer = 16;
                break;

            case 12:
                NewPhysicLayer = 17;
                break;

            case 13:
                NewPhysicLayer = 18;
                break;
        }

        gameObject.layer = NewPhysicLayer;
    }

    /// <summary>
    /// The reward is SkittleReward times the level's Reward upgrade factor, cut toward zero by the
    /// long cast: 10 × 1.25 = 12.5 gives 12. The fly label shows the same amount that was added.
    /// </summary>
    private void GiveReward(bool WithFlyLabel = true)
    {
        if (!rewardReceived)
        {
            rewardReceived = true;

            long Result = (long)(myLevel.SkittleReward * myLevel.GetUpgradeParam(UpgradeType.Reward));

            Interface.Instance.AddCoins(Result);

            if (WithFlyLabel)
            {
                Interface.Instance.ShowFlyLabel(transform.ScreenPosition(), Result);
            }
        }
    }
    #endregion
}
