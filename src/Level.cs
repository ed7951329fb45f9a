using JalsaZo.Numbers;
using JalsaZo.RateUs;
using JalsaZo.Saves.Variables;
using static Storage.Constants;
using static Storage.Enums;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

#if (UNITY_EDITOR)
using UnityEditor;
#endif

public class Level : MonoBehaviour
{
    #region Params

    public string MySortingLayer { get { return string.Format("Level{0}", MyLevel + 1); } }

    [Header("Main Settings")]
    public int MyLevel;
    public int SkittleReward;
    public SpriteRenderer MySkittleGates;
    public SpriteMask MySkittleMask;

    [Header("Balls Settings")]
    public Animator BallGeneratorAnimator;
    public Transform BallGeneratorPoint;
    [HideInInspector]
    public Ball MyBall;
    [HideInInspector]
    public float ballSpeed;

    [Header("Skittle Settings")]
    public Animator SkittleGenerator;
    public Transform SkittlesNormalPoint;
    public Transform SkittlesGeneratorPoint;
    [HideInInspector]
    public SkittleSet mySkittleSet;
    [HideInInspector]
    public bool canAutoHitSkittles;

    [Header("Floor Settings")]
    public BoxCollider2D[] MyFloor;

    [Header("Upgrades Settings")]
    public TextMeshProUGUI SpeedUpgradeLabel;
    public TextMeshProUGUI RewardUpgradeLabel;
    public TextMeshProUGUI CountUpgradeLabel;
    public TextMeshProUGUI SpeedCostLabel;
    public TextMeshProUGUI RewardCostLabel;
    public TextMeshProUGUI CountCostLabel;
    public sint SpeedUpgrade;
    public sint RewardUpgrade;
    public sint CountUpgrade;
    Button SpeedUpgradeButton;
    Button RewardUpgradeButton;
    Button CountUpgradeButton;

    [Header("Bonus Settings")]
    [HideInInspector]
    public bool CanCreateBonus;

    [Header("Lock Settings")]
    public Animator LockDoor;
    public GameObject FloorButtons;
    public GameObject LockButtons;
    public TextMeshProUGUI LockCostLabel;
    public TextMeshProUGUI LockLevelLabel;
    public sbool lineBuyed;
    public bool FakeActivityUsed;
    long lineCost
    {
        get
        {
            int NeedLevel = 5 * MyLevel - 1;
            long Cost = 0;
            if (NeedLevel >= 9)
            {
                Cost = (long)(GameController.Instance.NeedProgress(NeedLevel - 1) * 1.5f);
            }
            else
            {
                Cost = (long)Mathf.Pow(NeedLevel, GameController.Instance.GetGlobalX(NeedLevel - 2) - 1) * 5;
            }
            return (long)(Cost * 1.5f);
        }
    }
    long bonusCupReward
    {
        get
        {
            int Level = GameController.Instance.CurrentLevel.Value;
            if (Level >= 6)
            {
                return (long)(Mathf.Pow(Level, 5) * 5);
            }

            return (long)(Mathf.Pow(Level, 2) * 5);
        }
    }

    public int RateUsLevel
    {
        get
        {
            return PlayerPrefs.GetInt("RateUsLevel", 1);
        }
        set
        {
            PlayerPrefs.SetInt("RateUsLevel", value);
        }
    }
    #endregion

    void Awake()
    {
        string Key = string.Format("Level_{0}_", MyLevel);
        SpeedUpgrade = new sint(Key + "SpeedUpgrade", 100);
        RewardUpgrade = new sint(Key + "RewardUpgrade", 100);
        CountUpgrade = new sint(Key + "CountUpgrade", 1);
        lineBuyed = new sbool(Key + "buyed", MyLevel == 0);
    }

    // Use this for initialization
    void Start()
    {
        MySkittleGates.sortingLayerName = MySortingLayer;
        MySkittleMask.frontSortingLayerID = SortingLayer.NameToID(MySortingLayer);
        MySkittleMask.backSortingLayerID = MySkittleMask.frontSortingLayerID;

        SpeedUpgradeButton = SpeedUpgradeLabel.GetComponentInParent<Button>();
        RewardUpgradeButton = RewardUpgradeLabel.GetComponentInParent<Button>();
        CountUpgradeButton = CountUpgradeLabel.GetComponentInParent<Button>();

        GameController.Instance.OnAddCoins += UpdateUpgradesButtons;
        GameController.Instance.OnChangeLevel += UpdateUpgradesButtons;

        CheckLineBuyed();
    }

    #region Balls

    public void GenerateBall()
    {
        GameObject LoadBall = Instantiate(MapController.Instance.AllBalls[MyLevel], BallGeneratorPoint);
        LoadBall.transform.localPosition = Vector3.zero;
        MyBall = LoadBall.GetComponent<Ball>();
        BallGeneratorAnimator.Play(GetUpgradeParam(UpgradeType.Speed) <= 1 ? "Show" : "ForceShow");

        GameObject LoadSkittles = null;
        if (CanCreateBonus)
        {
            LoadSkittles = Instantiate(MapController.Instance.BonusSkittleSet, SkittlesGeneratorPoint.parent.parent);
            LoadSkittles.transform.SetParent(SkittlesGeneratorPoint);
        }
        else
        {
            LoadSkittles = Instantiate(MapController.Instance.AllSkittleSets[MyLevel], SkittlesGeneratorPoint);
        }

        LoadSkittles.transform.localPosition = Vector3.zero;
        mySkittleSet = LoadSkittles.GetComponent<SkittleSet>();

        if (CanCreateBonus)
        {
            mySkittleSet.Init(MapController.Instance.InRush ? MapController.Instance.BonusSkittles[1] : MapController.Instance.BonusSkittles.RandomItem(), 1, MyLevel + 1);
            CanCreateBonus = false;
        }
        else
        {
            mySkittleSet.Init(MapController.Instance.AllSkittles[MyLevel], (int)GetUpgradeParam(UpgradeType.Count));
        }

        if (!FakeActivityUsed && GetUpgradeParam(UpgradeType.Speed) > 1)
        {
            if (xRandom.Chance(50))
            {
                SkittleGenerator.Play("Show", 0, Random.Range(0, 0.5f));
            }
            else
            {
                SkittleGenerator.Play("ForceShow");
                MyBall.SendMessage("SetMyFakeActivity", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            SkittleGenerator.Play("Show");
        }
        FakeActivityUsed = true;
        canAutoHitSkittles = false;
    }

    /// <summary>
    /// Throws the ball if it waits at its point. If the ball is already thrown, adds half of the force to the ball's speed.
    /// </summary>
    /// <param name="Force"></param>
    public void ThrowBall(float Force)
    {
        if (!MyBall)
            return;

        if (MyBall.myState == BallState.AtPoint)
        {
            StartCoroutine(Coroutine_ThrowBall(Force));
        }
        else
        {
            ballSpeed += Force * 0.5f;
        }
    }

    /// <summary>
    /// Throws the ball with the clamped force and keeps it moving until a new ball is generated.
    /// </summary>
    /// <param name="Force"></param>
    /// <returns></returns>
    IEnumerator Coroutine_ThrowBall(float Force)
    {
        if (TutorialController.Instance.LastTutorialHandType == TutorialHandType.Tap)
        {
            TutorialController.Instance.HideTutorial(TutorialType.Hand);
        }

        float StartUpgradeParam = GetUpgradeParam(UpgradeType.Speed) * 0.1f;
        ballSpeed = Mathf.Clamp(Force, 0, MapController.Instance.InRush ? 0.24f : MaxThrowForce);

        ballSpeed *= (1 + StartUpgradeParam);

        MyBall.Throw();

        Ball OldBall = MyBall;
        while (MyBall == OldBall)
        {
            float LastUpgradeParam = GetUpgradeParam(UpgradeType.Speed) * 0.1f;
            if (StartUpgradeParam != LastUpgradeParam)
            {
                ballSpeed *= (1 + LastUpgradeParam) / (1 + StartUpgradeParam);
                StartUpgradeParam = LastUpgradeParam;
            }

            MyBall.transform.SetParent(transform);
            MyBall.myRigidbody.velocity = Vector2.right * 50 * ballSpeed;
            MyBall.transform.Rotate(Vector3.back * ballSpeed * 70);

            yield return new WaitForSeconds(0.001f);
        }
    }

    public void Extract()
    {
        mySkittleSet.Launch(SkittlesNormalPoint);
    }

    public float GetUpgradeParam(UpgradeType Type)
    {
        switch (Type)
        {
            case UpgradeType.Speed:
                return MapController.Instance.InRush ? 2 : SpeedUpgrade.Value * 0.01f;
            case UpgradeType.Reward:
                return (RewardUpgrade.Value - 99) * (MapController.Instance.InBoost ? 2 : 1);
            default:
                return CountUpgrade.Value;
        }
    }
    #endregion

    #region Upgrades
    public void UpgradeLevel(int Type)
    {
        UpgradeType MyType = (UpgradeType)Type;
        if (GameController.Instance.Coins.Value >= GameController.Instance.GetUpgradeCost(MyType, this))
        {
            GameController.Instance.Coins.Value -= GameController.Instance.GetUpgradeCost(MyType, this);
            switch (MyType)
            {
                case UpgradeType.Speed:
                    {
                        SpeedUpgrade.Value += 1;
                        break;
                    }
                case UpgradeType.Reward:
                    {
                        RewardUpgrade.Value += 1;
                        break;
                    }
                case UpgradeType.Count:
                    {
                        CountUpgrade.Value += 1;
                        break;
                    }
            }

            UpdateUpgradesValues();

            Interface.Instance.UpdateGameInterface();
            TutorialController.Instance.HideTutorial(TutorialType.Hand, 1);
        }
    }

    public void UpdateUpgradesButtons()
    {
        long SpeedCost = GameController.Instance.GetUpgradeCost(UpgradeType.Speed, this);
        long RewardCost = GameController.Instance.GetUpgradeCost(UpgradeType.Reward, this);
        long CountCost = GameController.Instance.GetUpgradeCost(UpgradeType.Count, this);
        long Coins = GameController.Instance.Coins.Value;

        if (SpeedUpgrade.Value < 200)
        {

            SpeedUpgradeButton.interactable = Coins >= SpeedCost;
            SpeedUpgradeLabel.text = "$" + GetPriceLabel(SpeedCost);
            if (lineBuyed.Value && SpeedUpgradeButton.interactable)
            {
                TutorialController.Instance.ShowTutorial(SpeedUpgradeButton.transform, new Vector3(0, 0.2f), 1, TutorialHandType.Tap);
            }
        }
        else
        {
            SpeedUpgradeButton.interactable = false;
        }

        if (RewardUpgrade.Value < 199)
        {
            RewardUpgradeButton.interactable = Coins >= RewardCost;
            RewardUpgradeLabel.text = "$" + GetPriceLabel(RewardCost);
            if (lineBuyed.Value && RewardUpgradeButton.interactable)
            {
                TutorialController.Instance.ShowTutorial(RewardUpgradeButton.transform, new Vector3(0, 0.2f), 1, TutorialHandType.Tap);
            }
        }
        else
        {
            RewardUpgradeButton.interactable = false;
        }

        if (CountUpgrade.Value < 10)
        {
            CountUpgradeButton.interactable = Coins >= CountCost;
            CountUpgradeLabel.text = "$" + GetPriceLabel(CountCost);
            if (lineBuyed.Value && CountUpgradeButton.interactable)
            {
                TutorialController.Instance.ShowTutorial(CountUpgradeButton.transform, new Vector3(0, 0.2f), 1, TutorialHandType.Tap);
            }
        }
        else
        {
            CountUpgradeButton.interactable = false;
        }
    }

    string GetPriceLabel(long Value)
    {
        return xShrink.Shrink(Value);
    }

    public void UpdateUpgradesValues()
    {
        UpdateUpgradesButtons();

        DrawUpgradeLabels(100, SpeedUpgrade.Value - 100, SpeedCostLabel, SpeedUpgradeLabel);
        DrawUpgradeLabels(100, RewardUpgrade.Value - 99, RewardCostLabel, RewardUpgradeLabel);
        DrawUpgradeLabels(10, CountUpgrade.Value, CountCostLabel, CountUpgradeLabel);

        BallGeneratorAnimator.speed = GetUpgradeParam(UpgradeType.Speed);
        SkittleGenerator.speed = BallGeneratorAnimator.speed;
    }

    // Method for Upgrades and LevelUpgrade Buttons (Caption Down Panel)
    void DrawUpgradeLabels(int Limit, int UpgradeParam, TextMeshProUGUI UpgradeLabel, TextMeshProUGUI CostLabel)
    {
        UpgradeLabel.text = string.Format("{0}", UpgradeParam);
        if (UpgradeParam >= Limit)
        {
            CostLabel.text = "MAX";
            CostLabel.rectTransform.offsetMin = Vector2.zero;
            CostLabel.rectTransform.offsetMax = Vector2.zero;
        }
    }
    #endregion

    #region Locks
    void CheckLineBuyed()
    {
        if (lineBuyed.Value)
        {
            OpenLine(true);
            GenerateBall();

            UpdateUpgradesButtons();
            UpdateUpgradesValues();
        }
        else
        {
            GameController.Instance.OnChangeLevel += UpdateLockLineButtons;
            GameController.Instance.OnAddCoins += UpdateLockLineButtons;
            UpdateLockLineButtons();
        }
    }

    public void BuyLine()
    {
        if (GameController.Instance.Coins.Value >= lineCost)
        {
            GameController.Instance.Coins.Value -= lineCost;
            lineBuyed.Value = true;
            FakeActivityUsed = true;
            OpenLine();
            GameController.Instance.OnLineBuyed?.Invoke();

            if (MyLevel == 2)
            {
                TutorialController.Instance.ShowTutorial(TutorialController.Instance.TutorialWindow.transform, Vector3.zero, 4, TutorialHandType.Scroll);
            }

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(string.Format("BuyLine:{0}", MyLevel + 1));
        }
    }

    void OpenLine(bool Force = false)
    {
        StartCoroutine(Coroutine_OpenLine(Force));
    }

    IEnumerator Coroutine_OpenLine(bool Force)
    {
        if (!Force)
        {
            GameController.Instance.OnChangeLevel -= UpdateLockLineButtons;
            GameController.Instance.OnAddCoins -= UpdateLockLineButtons;

            LockDoor.Play("Hide");
            LockButtons.SetActive(false);

            if (MyLevel == 1 || MyLevel == 2)
            {
                TutorialController.Instance.HideTutorial(TutorialType.Hand, 3);
            }

            yield return new WaitForSeconds(0.45f);
        }
        LockDoor.gameObject.SetActive(false);
        FloorButtons.SetActive(true);

        if (!Force)
        {
            CheckLineBuyed();
        }
    }

    void UpdateLockLineButtons()
    {
        bool isAvailable = (5 * MyLevel - 1) <= GameController.Instance.CurrentLevel.Value;
        FloorButtons.SetActive(false);
        LockButtons.transform.GetChild(0).gameObject.SetActive(isAvailable);
        LockButtons.transform.GetChild(1).gameObject.SetActive(!isAvailable);

        if (!isAvailable)
        {
            LockLevelLabel.text = string.Format(LockLevelLabel.text, MyLevel * 5);
        }
        else
        {
            LockCostLabel.text = xShrink.Shrink(lineCost);
            if (MyLevel == 1 || MyLevel == 2)
            {
                if (GameController.Instance.Coins.Value >= lineCost)
                {
                    TutorialController.Instance.ShowTutorial(LockButtons.transform.GetChild(0), new Vector3(0, 0.2f), 3, TutorialHandType.Tap);
                }
            }
        }
    }
    #endregion

    public void ShowRateUs()
    {
        if (MyLevel == RateUsLevel)
        {
            RateUs.Show(Callback_ShowRateUs);
        }
    }

    void Callback_ShowRateUs(RateUsMessageState State)
    {
        RateUsLevel = -1;
    }

}
