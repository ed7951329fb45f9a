/*
 * Shows hand hints and one-time fullscreen monologs. ShowTutorial counts views per monolog ID in
 * PlayerPrefs and starts a single coroutine, kept in tutorialCoroutine, that waits for the offline
 * earnings window, plays the animator state named after the hand type, shows the monolog once with
 * time stopped, then keeps the hint on its target until HideTutorial stops it.
 */
#region Using Block
using JalsaZo.Numbers;
using JalsaZo.Saves.Variables;
using JalsaZo.Transform;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Storage.Enums;
using static Storage.Structs;
#endregion

public class TutorialController : MonoBehaviour
{
    #region Main Variables
    [Header("Main Settings")]
    public Animator TutorialWindow;
    public string[] AllMonologs;
    [Header("Swipe Settings")]
    public Transform SwipeRoot;
    [Header("Tap Settings")]
    public Transform TapRoot;
    [Header("Fullscreen Settings")]
    public GameObject FullscreenWindow;
    public TutorialSidePreset[] SpeakerSides;
    sbool lastSideIsLeft;
    #endregion

    #region Secret private
    /// <summary>
    /// Maximum views per monolog ID, so valid IDs are 0 to 4; ID 2 shows on its first two calls and
    /// never again.
    /// </summary>
    private int[] tutorialViewMaxCount = new int[] { 1, 1, 2, 2, 1 };
    #endregion

    [HideInInspector] public TutorialHandType LastTutorialHandType;

    #region Coroutines
    private IEnumerator tutorialCoroutine;
    private int lastMonologID;
    #endregion

    #region MonoBehaviour
    public static TutorialController Instance;

    private void Awake()
    {
        Instance = this;
        lastSideIsLeft = new sbool("LastSideIsLeft", false);
    }
    #endregion

    #region Controllers
    /// <summary>
    /// Запускает обучение на экране
    /// </summary>
    /// <param name="Point">Точка появления</param>
    /// <param name="Offset">Смещение точки появления</param>
    /// <param name="MonologID">ID монолога</param>
    public void ShowTutorial(Transform Point, Vector3 Offset, int MonologID, TutorialHandType Type, bool ScreenPoint = false)
    {
        string Key = $"Tutorial_{MonologID}_Views";
        int TutorialViewCount = PlayerPrefs.GetInt(Key, 0);
        if (TutorialViewCount < tutorialViewMaxCount[MonologID])
        {
            // The view is counted when the hint is requested, even if it is hidden before it
            // appears.
            PlayerPrefs.SetInt(Key, TutorialViewCount + 1);
            // Only one hand hint runs at a time; the older one is stopped before the new one
            // starts.
            if (tutorialCoroutine != null)
                HideTutorial(TutorialType.Hand);
            tutorialCoroutine = Coroutine_TutorialWorker(Point, Offset, MonologID, Type, ScreenPoint);
            StartCoroutine(tutorialCoroutine);
        }
    }

    /// <summary>
    /// Скрывает обучение по определённому типу
    /// </summary>
    /// <param name="Type">Тип</param>
    public void HideTutorial(int Type)
    {
        HideTutorial((TutorialType)Type);
    }

    public void HideTutorial(TutorialType Type, int MonologID = -1)
    {
        if (tutorialCoroutine != null)
        {
            if (Type == TutorialType.Fullscreen)
            {
                // Closing the fullscreen part restores time and hides both speakers, but leaves
                // the coroutine running, so the hand hint keeps following its target.
                Time.timeScale = 1;
                FullscreenWindow.SetActive(false);
                SpeakerSides[0].Object.SetActive(false);
                SpeakerSides[1].Object.SetActive(false);
                SpeakerSides[0].Monolog.SetActive(false);
                SpeakerSides[1].Monolog.SetActive(false);
            }
            else if (MonologID == -1 || lastMonologID == MonologID)
            {
                TutorialWindow.Play("Idle");
                StopCoroutine(tutorialCoroutine);
                tutorialCoroutine = null;
                lastMonologID = -1;
            }
        }
    }

    /// <summary>
    /// Возвращает true если учебник просмотрен полностью
    /// </summary>
    public bool AllTutorialsWatched()
    {
        // True only when every monolog index has its shown key; an empty array returns true.
        for (int i = 0; i < AllMonologs.Length; i++)
        {
            if (!PlayerPrefs.HasKey($"FullscreenTutorial_{i}_Showed"))
                return false;
        }
        return true;
    }
    #endregion

    #region Coroutines
    private IEnumerator Coroutine_TutorialWorker(Transform Point, Vector3 Offset, int MonologID, TutorialHandType Type, bool ScreenPoint)
    {
        lastMonologID = MonologID;
        // The stored flag picks the speaker side and is flipped after a monolog is shown, so sides
        // alternate.
        int ID = lastSideIsLeft.Value ? 1 : 0;
        yield return new WaitWhile(() => Interface.Instance.OfflineEarning.gameObject.activeSelf);

        LastTutorialHandType = Type;
        TutorialWindow.Play(Type.ToString());

        if (AllMonologs[MonologID].Length > 0 && !PlayerPrefs.HasKey($"FullscreenTutorial_{MonologID}_Showed"))
        {
            PlayerPrefs.SetInt($"FullscreenTutorial_{MonologID}_Showed", 1);
            // Time stops under the monolog; the loops below yield null, so they still move the
            // hand each frame.
            Time.timeScale = 0;
            SpeakerSides[ID].Object.SetActive(true);
            SpeakerSides[ID].Monolog.SetActive(true);
            SpeakerSides[ID].Label.text = AllMonologs[MonologID];
            FullscreenWindow.SetActive(true);
            lastSideIsLeft.Value = !lastSideIsLeft.Value;
        }

        // Neither loop ends on its own; only StopCoroutine in HideTutorial ends them. The world
        // branch subtracts Offset, so (0, -1.5) places the roots 1.5 units above the target.
        if (ScreenPoint)
        {
            while (true)
            {
                SwipeRoot.position = xTransform.ScreenPosition(Point, Offset);
                TapRoot.position = xTransform.ScreenPosition(Point, Offset);
                yield return null;
            }
        }
        else
        {
            while (true)
            {
                SwipeRoot.position = Point.position - Offset;
                TapRoot.position = Point.position - Offset;
                yield return null;
            }
        }
    }
    #endregion
}
