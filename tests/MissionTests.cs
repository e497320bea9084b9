/*
 * Runs the mission script as xUnit facts against a hosted engine. Each test starts a mission in
 * one mode through Game.PlayMission and moves it on by closing pop-ups and setting activity
 * statuses. It then checks the score, the operation statuses, the review-strip colours and the end
 * report. The helpers read live state through MissionScript.Instance, so each lookup follows
 * whichever mission the current test started. Settle and Play form the main loop: Settle closes
 * pop-ups until none opens within 200 frames or the end report appears, and Play alternates Settle
 * with a step the caller supplies, for at most 40 rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using S = VEVHActivity.Status;
using T = ActionCYRAVIK.TypeDeclencheur;
using Mode = MissionScript.GameMode;

/// <summary>The mission flow (jobs C1 to C8): the three modes, scores, review strip, end report and pass.</summary>
public class MissionTests : EngineTest
{
    /// <summary>
    /// Reads MissionScript.Instance on every access, so it always follows the mission that the
    /// latest PlayMission call set up.
    /// </summary>
    static MissionScript M { get { return MissionScript.Instance; } }
    /// <summary>
    /// Only the Open window state counts, so a window in any other state reads as not open.
    /// </summary>
    static bool Open { get { return Game.PopUp.windowState == UIWindow.WindowState.Open; } }
    /// <summary>
    /// Uses activeSelf, so it reflects the end-report object's own flag and not whether its parents
    /// are active.
    /// </summary>
    static bool Report { get { return Game.PopUp.PopUpEndReport.activeSelf; } }
    static string PopUpText { get { return Game.PopUp.m_PopUpText.text; } }
    /// <summary>
    /// All indices are zero-based: task t, operation o within it, activity a within that operation.
    /// For example, Act(1, 0, 0) is the first activity of the second task's first operation. An
    /// index out of range throws.
    /// </summary>
    static VEVHActivity Act(int t, int o, int a) { return Op(t, o).m_OperationActivities[a]; }
    static VEVHOperation Op(int t, int o) { return M.MissionTaches[t].m_TacheOperation[o]; }
    /// <summary>
    /// Flattens in task, operation, activity order, which is the order Mission mode presents them,
    /// as the first fact checks.
    /// </summary>
    static IEnumerable<VEVHActivity> All() { return M.MissionTaches.SelectMany(t => t.m_TacheOperation).SelectMany(o => o.m_OperationActivities); }
    /// <summary>
    /// Searches the review strip, inactive children included, for the UIActivity bound to this
    /// activity and returns its image colour. First throws if the activity has no cell.
    /// </summary>
    static Color Cell(VEVHActivity a) { return Game.Review.ReviewContent.GetComponentsInChildren<UIActivity>(true).First(c => c.m_activity == a).m_img.color; }

    /// <summary>Ends every pop-up that shows within 200 frames (animations included), short of the end report.</summary>
    static void Settle() { while (!Report && Host.RunUntil(() => Open, 200)) Game.EndPopUp(); }

    /// <summary>Settles, then takes the step, until the end report shows.</summary>
    static void Play(Action step) { for (int i = 0; i < 40 && !Report; i++) { Settle(); if (!Report) step(); } }

    /// <summary>
    /// Skips the call when the current activity is already Valid, so a Play step never sends the
    /// same status twice.
    /// </summary>
    static void ValidNext() { if (M.ActualActivity.m_status != S.Valid) M.ActualActivity.ActuActivityStatus(S.Valid); }

    /// <summary>An object with its action, as a scene configuration installs it.</summary>
    static GameObjectAction Install(ActionCYRAVIK action)
    {
        GameObjectAction goa = null;
        // The component is created and initialised inside Host.Build, and the closure writes back
        // to goa so the caller gets the installed object.
        Host.Build(() => { goa = new GameObject(action.GetType().Name).AddComponent<GameObjectAction>(); goa.Init(action); });
        return goa;
    }

    /// <summary>
    /// Wraps a single trigger as the first trigger list that each action's Init takes here; the
    /// second list is always passed empty.
    /// </summary>
    static List<T> On(T t) { return new List<T> { t }; }

    static StepContent Step(params Content[] start)
    {
        // The other three phases get empty lists, and an empty list calls back at once, as the
        // StepContent fact shows.
        return new StepContent { StartingContentList = start.ToList(), WaitingContentList = new List<Content>(), WrongContentList = new List<Content>(), EndingContentList = new List<Content>() };
    }

    [Fact]
    public void MissionMode_RunsFromFirstPopUpToEndReport()
    {
        // Mission mode presents one activity at a time; the full-score maximum of 160 appears in
        // the review as soon as the mission starts.
        Game.PlayMission(Mode.Mission);
        Assert.Equal("Bienvenue dans la mission de contrôle du véhicule.", PopUpText);
        Assert.Equal(UIWindow.WindowState.Open, Game.Review.windowState);
        Assert.Equal("160", Game.Review.ScoreMax.text);
        var order = new List<string>();
        // Each round records the current activity's name before validating it, so order ends up as
        // the sequence the mission presented.
        Play(() => { order.Add(M.ActualActivity.m_activityName); ValidNext(); });

        Assert.True(Report);
        Assert.Equal(All().Select(a => a.m_activityName), order);
        // With every activity valid at the first try, the player reaches the full 160 shown as the
        // maximum.
        Assert.Equal(160, M.m_scorePlayer);
        Assert.Equal("160", Game.Review.ScorePlayer.text);
        Assert.All(All(), a => Assert.Equal(Color.green, Cell(a)));
        // The timer is frozen once the end report shows: the text read here is unchanged after two
        // more seconds.
        string timer = Game.Review.TimerText.text;
        Host.RunFor(2);
        Assert.Equal(timer, Game.Review.TimerText.text);
        Assert.Empty(Errors());
        // ReorganiseOperationByIndex sorts ascending by m_operationIndex and keeps duplicates: 5,
        // 1, 2, 1 becomes 1, 1, 2, 5.
        var tache = new VEVHTache { m_TacheOperation = new[] { 5, 1, 2, 1 }.Select(i => new VEVHOperation { m_operationIndex = i }).ToList() };
        tache.ReorganiseOperationByIndex();
        Assert.Equal(new[] { 1, 1, 2, 5 }, tache.m_TacheOperation.Select(o => o.m_operationIndex));
    }

    [Fact]
    public void ApprentissageMode_OperationsWaitForLaunch_ButtonsShowProgressThenClear()
    {
        Game.PlayMission(Mode.Apprentissage);
        // A one-pixel sprite is registered under OperationUI/securiser before the action that
        // names securiser is installed.
        Host.RegisterAsset("OperationUI/securiser", Sprite.Create(new Texture2D(1, 1) { name = "securiser" }, new Rect(0, 0, 1, 1), Vector2.zero));
        var setUi = ScriptableObject.CreateInstance<ActionSetOperationUI>();
        // Fires on startOperation. Its last argument, "1", is the number shown on the button, as
        // the assert on m_numberTexte checks.
        setUi.Init(On(T.startOperation), new List<T>(), "securiser", 0, "securiser", "1");
        Install(setUi);
        var lunch = ScriptableObject.CreateInstance<ActionLunchOperation>();
        // Fires on click, so each click on launcher launches the step of the current operation.
        lunch.Init(On(T.click), new List<T>(), "", 0, "", null);
        GameObject launcher = Install(lunch).gameObject;
        while (PopUpText != "Sécurisez la zone de travail.") Game.EndPopUp();

        // m_actualOperationUI is the button that setUi created when the first operation started.
        GameObject button = Game.Operations.m_actualOperationUI;
        Assert.Equal("1", button.GetComponent<OperationUIButton>().m_numberTexte.text);
        // A click while the intro text is up leaves that text in place; Settle then closes it.
        Host.PointerClick(button);
        Assert.Equal("Sécurisez la zone de travail.", PopUpText);
        Settle();
        Assert.Same(Op(0, 0), M.ActualOperation);
        // In this mode the operation becomes current but runs no step until the launcher is
        // clicked.
        Assert.Null(M.ActualStepContent);
        // Once the operation is waiting, a click on its button lists its activities. Host.Frame
        // lets the list build before it is counted; Op(0, 0) has one activity.
        Host.PointerClick(button);
        Assert.Equal("liste des activitées", PopUpText);
        Host.Frame();
        Assert.Single(Game.PopUp.PopUpActivitiesContent.GetComponentsInChildren<UIPopUpActivity>());
        Game.EndPopUp();

        var again = ScriptableObject.CreateInstance<ActionSetOperationUI>();
        again.Init(On(T.click), new List<T>(), "securiser", 0, "securiser", "1");
        // A click-triggered SetOperationUI with the same sprite and number still leaves one
        // button, so no duplicate is added.
        Host.PointerClick(Install(again).gameObject);
        Assert.Equal(1, Game.Operations.transform.childCount);

        // The launcher starts the step of the operation's first activity.
        Host.PointerClick(launcher);
        Assert.Same(Act(0, 0, 0).m_stepContent, M.ActualStepContent);
        Act(0, 0, 0).ActuActivityStatus(S.Valid);
        // Validating the operation's only activity switches on the button's second child and makes
        // the button non-interactable.
        Assert.True(button.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(button.GetComponent<UnityEngine.UI.Button>().interactable);

        // Task 1 gets a point value of 30 and an empty step content; the later expected score of
        // 170 is computed with these values.
        M.MissionTaches[1].m_TachePointValue = 30;
        M.MissionTaches[1].m_stepContent = Step();
        var next = ScriptableObject.CreateInstance<ActionSetOperationUI>();
        // Has number "2" and is installed only when the mission reaches Op(0, 3), so it reacts to
        // operation starts from then on.
        next.Init(On(T.startOperation), new List<T>(), "intervenir", 0, "securiser", "2");
        GameObjectAction nextOn = null;
        // -1 means not yet sampled; the button count is recorded in the first round in which task
        // 1 is current.
        int buttonsInTask2 = -1;
        // Op(0, 0) was already launched by hand, so the set starts with it.
        var launched = new HashSet<VEVHOperation> { Op(0, 0) };
        Play(() =>
        {
            if (M.ActualOperation == Op(0, 3) && nextOn == null) nextOn = Install(next);
            if (M.ActualTache == M.MissionTaches[1] && buttonsInTask2 < 0) buttonsInTask2 = Game.Operations.transform.childCount;
            // HashSet.Add is true only the first time an operation is current. That round clicks
            // the launcher to start its step, and every later round validates the current
            // activity.
            if (launched.Add(M.ActualOperation)) Host.PointerClick(launcher); else ValidNext();
        });
        Assert.True(Report);
        // Exactly one operation button exists when task 1 begins.
        Assert.Equal(1, buttonsInTask2);
        Assert.Equal(170, M.m_scorePlayer);
        // One frame after the end report appears, every operation button has been removed.
        Host.Frame();
        Assert.Equal(0, Game.Operations.transform.childCount);
        Assert.Empty(Errors());
    }

    [Fact]
    public void ChallengeMode_AnyOrder_ConstraintLocksAndPassMessage_ErrorsAndRewardsOnce()
    {
        // Challenge mode lets activities be done in any order.
        Game.PlayMission(Mode.Challenge);
        Settle();
        VEVHActivity balisage = Act(0, 0, 0), cle = Act(0, 1, 0), batterie = Act(1, 0, 0);
        // An error on the key activity costs 5 points and marks the earlier balisage as
        // first-status Passed, without opening a pop-up.
        cle.ActuActivityStatus(S.Erreur);
        Assert.Equal(-5, M.m_scorePlayer);
        Assert.Equal(S.Passed, balisage.m_firstStatus);
        Assert.False(Open);
        // Only a later Valid on the same activity brings up the message that earlier activities
        // were passed.
        cle.ActuActivityStatus(S.Valid);
        Assert.Equal("Des activités précédentes n'ont pas été faites : elles sont passées.", PopUpText);
        Settle();
        // Passed shows grey and a first-try error shows red. The score stays at -5, so a valid
        // retry scores nothing.
        Assert.Equal(Color.gray, Cell(balisage));
        Assert.Equal(Color.red, Cell(cle));
        Assert.Equal(-5, M.m_scorePlayer);

        Act(0, 1, 1).ActuActivityStatus(S.Valid);
        // With one of its two activities first in error, Op(0, 1) ends as Failed and the mission
        // moves on to Op(0, 2).
        Assert.Equal(VEVHOperation.Status.Failed, Op(0, 1).m_status);
        Assert.Same(Op(0, 2), M.ActualOperation);
        Act(0, 2, 0).ActuActivityStatus(S.Valid);
        Act(0, 3, 0).ActuActivityStatus(S.Valid);
        // These two validations finish task 0 and take the score from -5 to 45.
        Assert.Equal(45, M.m_scorePlayer);
        Settle();
        batterie.ActuActivityStatus(S.Valid);
        // A repeated Valid on the same activity is rewarded once: 45 becomes 55, not 65.
        batterie.ActuActivityStatus(S.Valid);
        Assert.Equal(55, M.m_scorePlayer);
        // Op(1, 0) stays in progress while its second activity is still open.
        Assert.Equal(VEVHOperation.Status.EnCours, Op(1, 0).m_status);
        Act(1, 0, 1).ActuActivityStatus(S.Valid);
        Settle();

        Assert.True(Report);
        // The last activity ends the mission at 95 with Op(1, 0) Good.
        Assert.Equal(95, M.m_scorePlayer);
        Assert.Equal(VEVHOperation.Status.Good, Op(1, 0).m_status);
        Assert.Empty(Errors());
    }

    [Fact]
    public void ChallengeConstraints_OnlyABrokenOneQueuesThePassMessage()
    {
        Game.PlayMission(Mode.Challenge);
        Settle();
        // Erroring and then validating the second activity of Op(0, 1) passes its first activity
        // but leaves no pop-up open.
        Act(0, 1, 1).ActuActivityStatus(S.Erreur);
        Act(0, 1, 1).ActuActivityStatus(S.Valid);
        Assert.False(Open);
        Assert.Equal(S.Passed, Act(0, 1, 0).m_firstStatus);
        // An error on task 1's first activity passes the last activity of task 0.
        Act(1, 0, 0).ActuActivityStatus(S.Erreur);
        Assert.Equal(S.Passed, Act(0, 3, 0).m_firstStatus);
        // Its following Valid queues the pass message.
        Act(1, 0, 0).ActuActivityStatus(S.Valid);
        Assert.Equal("Des activités précédentes n'ont pas été faites : elles sont passées.", PopUpText);
    }

    [Fact]
    public void ActivityError_PlaysWrongStep_RetryScoresNothing_OperationAndTaskFail()
    {
        Game.PlayMission(Mode.Mission);
        Settle();
        VEVHActivity balisage = Act(0, 0, 0);
        // In Mission mode an error shows the wrong-action text, costs 5 points and turns the cell
        // red at once.
        balisage.ActuActivityStatus(S.Erreur);
        Assert.Equal("Ce n'est pas la bonne action.", PopUpText);
        Assert.Equal(-5, M.m_scorePlayer);
        Assert.Equal(Color.red, Cell(balisage));
        // Play retries balisage with Valid and then validates the rest until the end report.
        Play(ValidNext);

        Assert.True(Report);
        // The first status stays Erreur after the valid retry, so the operation ends Failed while
        // the next operation is Good.
        Assert.Equal(S.Erreur, balisage.m_firstStatus);
        Assert.Equal(VEVHOperation.Status.Failed, Op(0, 0).m_status);
        Assert.Equal(VEVHOperation.Status.Good, Op(0, 1).m_status);
        // Written as 160 less 10, 10, 20 and the 5-point error, which is 115.
        Assert.Equal(160 - 10 - 10 - 20 - 5, M.m_scorePlayer);
        Assert.Equal(Color.red, Cell(balisage));

        GameObject cell = Game.Review.ReviewContent.GetComponentsInChildren<UIActivity>().First(c => c.m_activity == balisage).gameObject;
        // Hovering a cell shows the activity's name in the tooltip and turns on its parent;
        // leaving the cell turns it off again.
        Host.PointerEnter(cell);
        Assert.Equal("Poser le balisage", Game.Review.tooltip.text);
        Assert.True(Game.Review.tooltip.transform.parent.gameObject.activeSelf);
        Host.PointerExit(cell);
        Assert.False(Game.Review.tooltip.transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void ReviewTimer_ShowsMinutesAndWholeSeconds()
    {
        Game.PlayMission(Mode.Mission);
        // frameTime is chosen so that after one frame the mission timer reads 59.6 s. The display
        // truncates this to "00 : 59" rather than rounding it to 60.
        Host.frameTime = 59.6f - M.GetMissionTimer();
        Host.Frame();
        Assert.Equal("00 : 59", Game.Review.TimerText.text);
    }

    [Fact]
    public void EndReport_ColoursByFirstStatus_CapsItsHeight_ClearsOnHide()
    {
        Game.PlayMission(Mode.Mission);
        // Every first status is Valid except the second activity of Op(0, 1), which is Passed.
        foreach (VEVHActivity a in All()) a.m_firstStatus = S.Valid;
        Act(0, 1, 1).m_firstStatus = S.Passed;
        var report = Game.PopUp.PopUpEndReport.GetComponent<PopUpEndReport>();
        Game.PopUp.AffichEndReport();
        // That single Passed activity turns its task and its operation red; every other row is
        // green. Rows are listed in task, operation and activity order.
        Assert.Equal(new[] { Color.red, Color.green }, report.m_TacheContent.GetComponentsInChildren<RFTache>().Select(r => r.m_tacheBackGround.color));
        Assert.Equal(new[] { Color.green, Color.red, Color.green, Color.green, Color.green }, report.m_TacheContent.GetComponentsInChildren<RFOperation>().Select(r => r.m_operationBackGround.color));
        Assert.Equal(7, report.m_TacheContent.GetComponentsInChildren<RFActivity>().Length);
        // At the default screen size the scroll view's preferred height is capped at 360.
        Assert.Equal(360, report.m_scrollView.preferredHeight);

        // Hiding the report closes the window, and after a frame the report's rows have been
        // removed.
        Game.PopUp.HideEndReport();
        Host.Frame();
        Assert.Equal(UIWindow.WindowState.Close, Game.PopUp.windowState);
        Assert.Equal(0, report.m_TacheContent.transform.childCount);
        // With a screen 600 pixels tall, the two task rows are rebuilt and the cap drops to 300.
        Host.SetScreenSize(1280, 600);
        Game.PopUp.AffichEndReport();
        Assert.Equal(2, report.m_TacheContent.transform.childCount);
        Assert.Equal(300, report.m_scrollView.preferredHeight);
    }

    [Fact]
    public void PassYes_PassesEarlierActivities_RunsPassActions_ContinuesFromConsigner()
    {
        Game.PlayMission(Mode.Mission);
        Settle();
        var ask = ScriptableObject.CreateInstance<ActionPassControl>();
        // Triggered by click, with two text ids joined by '|' and the Expert avatar.
        ask.Init(On(T.click), new List<T>(), "", 0, "op_controler|op_securiser", "Expert");
        var tip = ScriptableObject.CreateInstance<ActionSetToolTip>();
        tip.Init(On(T.closePopup), new List<T>(), "", 0, "tooltip_cle", true, true);
        // PopUpParameter "pass" ties this closePopup-triggered tooltip to the close of the pass
        // pop-up.
        tip.PopUpParameter = "pass";
        Install(tip);
        Host.PointerClick(Install(ask).gameObject);
        // Next moves past the text to the question, and Yes accepts the pass.
        Host.PointerClick(Game.PopUp.NextButton);
        Host.PointerClick(Game.PopUp.YesButton);

        Assert.False(Open);
        Assert.Equal("Clé du véhicule", Game.ToolTip.toolTipPanel.toolTip.text);
        // After the pass actions run, the pop-up's close parameter is reset to an empty string.
        Assert.Equal("", Game.PopUp.GetCloseParam());
        // The four activities of Op(0, 0) to Op(0, 2) are marked Passed, Op(0, 2) still ends Good,
        // and the mission continues at Op(0, 3).
        Assert.All(All().Take(4), a => Assert.Equal(S.Passed, a.m_firstStatus));
        Assert.Equal(VEVHOperation.Status.Good, Op(0, 2).m_status);
        Assert.Same(Op(0, 3), M.ActualOperation);
        Assert.Same(Act(0, 3, 0), M.ActualActivity);
        Play(ValidNext);
        Assert.True(Report);
        // Only the activities played after the pass add points.
        Assert.Equal(10 + 10 + 20 + 50, M.m_scorePlayer);
    }

    [Fact]
    public void PassControlAsk_KeepsFinishedStatuses_PassesTheRest_StartsTheAskedTask()
    {
        Game.PlayMission(Mode.Mission);
        Settle();
        Act(0, 0, 0).ActuActivityStatus(S.Valid);
        Settle();
        Act(0, 1, 0).ActuActivityStatus(S.Erreur);
        // Jumps to task 1, operation 0, with Act(0, 0, 0) already valid and Act(0, 1, 0) in error.
        M.PassControlAsk(1, 0);
        // The current status keeps Valid but turns the erred activity into Passed. The first
        // status keeps both Valid and Erreur, and all remaining activities are Passed.
        Assert.Equal(new[] { S.Valid, S.Passed, S.Passed, S.Passed, S.Passed }, All().Take(5).Select(a => a.m_status));
        Assert.Equal(new[] { S.Valid, S.Erreur, S.Passed, S.Passed, S.Passed }, All().Take(5).Select(a => a.m_firstStatus));
        Assert.Same(M.MissionTaches[1], M.ActualTache);
        Assert.Same(Act(1, 0, 0), M.ActualActivity);
        Play(ValidNext);
        Assert.True(Report);
        // The expected score is written as the sum of the points earned, including the 5-point
        // error.
        Assert.Equal(10 + 10 - 5 + 10 + 10 + 10 + 20, M.m_scorePlayer);
    }

    [Fact]
    public void TestOperationPass_ValidatesUpToItsOperation_ContinuesAfterIt_AnimatorBoolLeavesTheStep()
    {
        Game.PlayMission(Mode.Mission);
        Settle();
        var pass = new GameObject("Pass").AddComponent<TestOperationPass>();
        pass._configurationName = "vevh";
        // Operation id 1 covers the first two operations, whose three activities the pass later
        // validates.
        pass._operationId = 1;
        // SetAnimatorBool switches to Camera_Servante and turns on the raycast blocker by 0.5 s.
        // The blocker is off again by 2.5 s, and the current activity is unchanged.
        pass.SetAnimatorBool();
        Assert.Equal("Camera_Servante", Game.Cameras.currentCamera.name);
        Host.RunFor(0.5f);
        Assert.True(GUIManager.Instance.GetGUI<StopRaycastObj>().gameObject.activeSelf);
        Host.RunFor(2);
        Assert.False(GUIManager.Instance.GetGUI<StopRaycastObj>().gameObject.activeSelf);
        Assert.Same(Act(0, 0, 0), M.ActualActivity);

        // The button is built bound to PassOperationButton. Clicking it sets the first three first
        // statuses to Valid without scoring any points, and the mission resumes at Op(0, 2).
        Host.PointerClick(Game.Button("PassOperation", Game.Canvas, pass.PassOperationButton).gameObject);
        Assert.All(All().Take(3), a => Assert.Equal(S.Valid, a.m_firstStatus));
        Assert.Equal(0, M.m_scorePlayer);
        Assert.Same(Op(0, 2), M.ActualOperation);
        Assert.Same(Act(0, 2, 0), M.ActualActivity);
        Play(ValidNext);
        // The final score counts only the activities played after the pass.
        Assert.Equal(10 + 10 + 10 + 10 + 20 + 50, M.m_scorePlayer);
        Assert.Empty(Errors());
    }

    [Fact]
    public void StepContent_EmptyListsCallBackAtOnce_ContentsRunOneByOne()
    {
        Game.PlayMission(Mode.Mission);
        int calls = 0;
        Action cb = () => calls++;
        StepContent step = Step();
        // Each phase with an empty list calls back at once, giving four calls.
        step.StartingStep(cb);
        step.WaitingStep(cb);
        step.WrongStep(cb);
        step.EndingStep(cb);
        Assert.Equal(4, calls);

        var ui = new Content { m_uiContent = new Content.PopupUITextContent { AvatarUiName = "Expert", XmlTextIds = new List<string> { "op_controler", "op_securiser" } } };
        // Three starting contents run in order: the Expert text pop-up, an animation, and the
        // mission-end text.
        step = Step(ui, new AnimationContent { AnimStarter = "Start_controle_materiel" }, new PopupUITextContent { XmlTextIds = new List<string> { "mission_end" } });
        step.StartingStep(cb);
        Assert.Equal("Contrôlez le matériel.", PopUpText);
        // The Expert avatar is the one at index 1 of m_avatarUI.
        Assert.True(Game.PopUp.m_avatarUI[1].activeSelf);
        Game.EndPopUp();
        // After the first pop-up closes, the animation runs with no window open; the last text
        // shows by 2.5 s and the callback has still not run.
        Host.RunFor(1);
        Assert.False(Open);
        Host.RunFor(1.5f);
        Assert.Equal("Mission terminée.", PopUpText);
        Assert.Equal(4, calls);
        Game.EndPopUp();
        // Closing the last content fires the callback and clears ActualStepContent.
        Assert.Equal(5, calls);
        Assert.Null(M.ActualStepContent);
        step = Step(ui);
        step.WaitingContentList.Add(ui);
        // The starting callback chains into WaitingStep. Two NextContent calls then go through the
        // starting content and the waiting content, and the callback is reached once more.
        step.StartingStep(() => step.WaitingStep(cb));
        step.NextContent();
        step.NextContent();
        Assert.Equal(6, calls);
        // A NextContent with no list left logs a warning containing "pas de liste".
        step.NextContent();
        Assert.Contains(Host.Logs, l => l.StartsWith("Warning") && l.Contains("pas de liste"));
    }
}
