/*
 * Runs a three-colour ordering puzzle kept as a string, starting at "RYB" and solved at "RBY".
 * ActivateStep turns on the two steps allowed in the current state. FinishStep switches every step
 * off and calls ClearStep. ClearStep moves the state along a fixed table while playing sand,
 * liquid and star cutscenes forward or reversed. Reaching "RBY" clears the level and chains liquid
 * and heart cutscenes into ClearStepCallback, which switches to the ending state only when
 * CheckLevel holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Slate;

public class SandLevelManager : LevelManager {
    /// <summary>
    /// Current colour order. Every assignment in this class gives one of the six strings that
    /// ActivateStep handles.
    /// </summary>
    private string _levelState;
    /// <summary>
    /// Target order for CheckLevel. It is only ever set again, to the same value, on reset.
    /// </summary>
    private string _clearState;
    public SandLevelManager(int levelId, Dictionary<int, List<Dictionary<string, string>>> levelInfo, Dictionary<int, List<Dictionary<string, string>>> levelProcessInfo, Dictionary<int, List<Dictionary<string, string>>> mechanismInfo,Dictionary<int,List<Dictionary<string,string>>> subtitleInfo) : base(levelId, levelInfo, levelProcessInfo, mechanismInfo, subtitleInfo) {
        _levelState = "RYB";
        _clearState = "RBY";
    }

    /// <summary>
    /// The level counts as solved only when the state is exactly "RBY".
    /// </summary>
    public override bool CheckLevel() {
        return _levelState == _clearState;
    }

    public override void ResetLevel() {
        // base.ResetLevel runs first, then the puzzle returns to its start order.
        base.ResetLevel();
        _levelState = "RYB";
        _clearState = "RBY";
    }

    public override void ActivateStep() {
        // Only switches steps on. Switching the previous pair off is left to FinishStep, which
        // runs before every state change. Each state has a forward step and a back step; e.g. in
        // "BYR", step 5 moves on to "BRY" and step 4 returns to "RYB".
        switch (_levelState) {
            case "RYB":
                _stepStates[1].process = StepState.StepProcess.STEP_ACTIVE;
                _stepStates[6].process = StepState.StepProcess.STEP_ACTIVE;
                break;
            case "BYR":
                _stepStates[4].process = StepState.StepProcess.STEP_ACTIVE;
                _stepStates[5].process = StepState.StepProcess.STEP_ACTIVE;
                break;
            // "BRY" and "YRB" share steps 2 and 3, so ClearStep reads _levelState to tell which
            // move each one means.
            case "BRY":
                _stepStates[2].process = StepState.StepProcess.STEP_ACTIVE;
                _stepStates[3].process = StepState.StepProcess.STEP_ACTIVE;
                break;
            case "YRB":
                _stepStates[2].process = StepState.StepProcess.STEP_ACTIVE;
                _stepStates[3].process = StepState.StepProcess.STEP_ACTIVE;
            break;
            // Steps 4 and 5 swap roles from "BYR": here step 4 solves the puzzle and step 5 goes
            // back.
            case "YBR":
                _stepStates[5].process = StepState.StepProcess.STEP_ACTIVE;
                _stepStates[4].process = StepState.StepProcess.STEP_ACTIVE;
                break;
            // The solved state activates nothing, so no further step becomes clearable.
            case "RBY":
                Debug.Log("Level Clear");
                break;
            default:
                Debug.LogError("LEVEL STATE ERROR!");
                break;
        }
    }

    public override void FinishStep(int key) {
        // Every step, finished or not, is set inactive before ClearStep changes the state. After
        // the next ActivateStep, only the new state's pair is active.
        foreach (KeyValuePair<int, StepState> item in _stepStates) {
            StepState ParseStepState = item.Value;
            ParseStepState.process = StepState.StepProcess.STEP_INACTIVE;
        }
        ClearStep(key);
    }

    public override void ClearStep(int id) {
        _logClearSteps.Add(id);
        // Joins the logged step ids with commas, e.g. ids 1 and 5 give a string such as "1,5".
        _logData["steps"] = string.Join(",", _logClearSteps.ToArray().Select(i => i.ToString()).ToArray());
        UnisdkManager.Instance.SendPlayerCompleteStep(_logData);

        
        CutsceneController _control = new CutsceneController();
        CutsceneController _control2 = new CutsceneController();
        CutsceneController _control4 = new CutsceneController();
        CutsceneController _control3 = new CutsceneController();

        // Forward paths are RYB -1-> BYR -5-> BRY -3-> RBY and RYB -6-> YRB -2-> YBR -4-> RBY. The
        // other step of each state moves back one stage and replays that stage's cutscenes in
        // reverse. An id not listed under the current state leaves _levelState unchanged.
        switch(_levelState) {
            case "RYB":
                switch(id) {
                    case 1:
                        _levelState = "BYR";

                        _control2.instance("Sand1StopCutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control4.instance("Sand1Cutscene");
                        // Both moves out of "RYB" reverse the same sand and liquid cutscenes. They
                        // differ only in the star cutscene: Star2 for step 1, Star1 for step 6.
                        _control4.PlayReverse();
                        _control3.instance("LiquidPath1Cutscene");
                        _control3.PlayReverse(0.1f);
                        _control.instance("Star2Cutscene");
                        _control.Play(0f);
                        break;
                    case 6:
                        _levelState = "YRB";

                        _control2.instance("Sand1StopCutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control4.instance("Sand1Cutscene");
                        _control4.PlayReverse();
                        _control3.instance("LiquidPath1Cutscene");
                        _control3.PlayReverse(0.1f);
                        _control.instance("Star1Cutscene");
                        _control.PlayOnlyOneSection("Intro");
                        break;
                }
                break;
            case "BYR":
                switch(id) {
                    case 5:
                        _levelState = "BRY";

                        _control2.instance("Sand2Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath2Cutscene");
                        _control3.PlayOnlyOneSection("Intro");
                        _control.instance("Star3Cutscene");
                        _control.PlayOnlyOneSection("Intro");
                        break;
                    case 4:
                        // Back move to the start: replays Sand1 and LiquidPath1 forward and
                        // reverses Star2, undoing step 1's star.
                        _levelState = "RYB";
                        _control2.instance("Sand1Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control4.instance("Sand1StopCutscene");
                        _control4.PlayReverse();
                        _control3.instance("LiquidPath1Cutscene");
                        _control3.PlayOnlyOneSection("Intro");
                        _control.instance("Star2Cutscene");
                        _control.PlayReverse(0f);
                        break;
                }
                break;
            case "BRY":
                switch(id) {
                    case 3:
                        _levelState = "RBY";//3
                        // Solving move from "BRY". The level is cleared before the cutscenes
                        // start, and the heart sequence hangs off LiquidPath3's response together
                        // with the step id.
                        ClearLevel();
                        //play a pole result && b heart anima
                        _control2.instance("Sand1Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath1Cutscene");
                        _control3.PlayOnlyOneSection("Intro");
                        // After Sand1 and LiquidPath1 start, the same controllers are rebound to
                        // Sand3 and LiquidPath3. Only LiquidPath3 carries a response.
                        _control2.instance("Sand3Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath3Cutscene");
                        _control3.PlaySectionAndGetResponse<int>("Intro",PlayHeartCutscene,id);
                        _control.instance("Star4Cutscene");
                        _control.PlayOnlyOneSection("Intro");
                        break;
                    case 2:
                        // Back move to "BYR": reverses Sand2, LiquidPath2 and Star3, undoing step
                        // 5.
                        _levelState = "BYR";//2
                        _control4.instance("Sand2Cutscene");
                        _control4.PlayReverse();
                        _control2.instance("Sand2StopCutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath2Cutscene");
                        _control3.PlayReverse();
                        _control.instance("Star3Cutscene");
                        _control.PlayReverse(0f);
                        break;
                }
                break;
            case "YRB":
                switch(id) {
                    case 3:
                        // Back move to the start, reversing Star1 to undo step 6.
                        _levelState = "RYB";//6
                        _control2.instance("Sand1Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath1Cutscene");
                        _control3.PlayOnlyOneSection("Intro");
                        _control.instance("Star1Cutscene");
                        _control.PlayReverse(0f);
                        break;
                    case 2:
                        _levelState = "YBR";
                        //play b sand
                        _control2.instance("Sand3Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath3Cutscene");
                        _control3.PlayOnlyOneSection("Intro");
                        _control.instance("Star5Cutscene");
                        _control.PlayOnlyOneSection("Intro");
                        break;
                }
                break;
            case "YBR":
                switch(id) {
                    case 5:
                        // Back move to "YRB": reverses Sand3, LiquidPath3 and Star5, undoing step
                        // 2.
                        _levelState = "YRB";//5
                        //play r sand
                        _control4.instance("Sand3Cutscene");
                        _control4.PlayReverse();
                        _control2.instance("Sand3StopCutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath3Cutscene");
                        _control3.PlayReverse();
                        _control.instance("Star5Cutscene");
                        _control.PlayReverse(0f);
                        break;
                    case 4:
                        _levelState = "RBY";//4
                        // Second solving move. It follows the same pattern as step 3 from "BRY",
                        // but with Sand2, LiquidPath2 and Star6.
                        ClearLevel();
                        _control2.instance("Sand1Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath1Cutscene");
                        _control3.PlayOnlyOneSection("Intro");
                        _control2.instance("Sand2Cutscene");
                        _control2.PlayOnlyOneSection("Intro");
                        _control3.instance("LiquidPath2Cutscene");
                        _control3.PlaySectionAndGetResponse<int>("Intro",PlayHeartCutscene,id);
                        _control.instance("Star6Cutscene");
                        _control.PlayOnlyOneSection("Intro");
                        break;
                }
                break;

            
        }
        Debug.Log("levelstate "+_levelState);
    }

    private void PlaySmallBallCutscene(int id) {
        CutsceneController _control = new CutsceneController();
        _control.instance("SmallballCutscene");
        _control.PlayOnlyOneSection("Intro");
    }
    /// <summary>
    /// Response of the final liquid cutscene: plays the heart and passes id on to
    /// ClearStepCallback.
    /// </summary>
    private void PlayHeartCutscene(int id) {
        CutsceneController _control = new CutsceneController();
        _control.instance("HeartCutscene");
        _control.PlaySectionAndGetResponse<int>("Intro",ClearStepCallback,id);
    }

    private void PlayHeartMissCutscene(int id) {
        CutsceneController _control = new CutsceneController();
        _control.instance("HeartMissCutscene");
        _control.PlaySectionAndGetResponse<int>("Intro",ClearStepCallback,id);
    }

    /// <summary>
    /// id is ignored. The ending starts only when the state equals the clear order, so a callback
    /// arriving in any other state does nothing.
    /// </summary>
    public override void ClearStepCallback(int id) {
        if(CheckLevel()) {
            GameManager.instance.SwitchStartingToEndingState();
        }
    }
}
