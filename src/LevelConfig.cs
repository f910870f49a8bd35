/*
 * Turns configuration rows, each a string-to-string dictionary, into level, mechanism and step
 * objects. List cells are Lua-table strings that GameManager.LuaTableToList parses into typed
 * lists, and scalar cells go through int.Parse or float.Parse. StepState reads its own columns and
 * then passes the same dictionary to KeyState and StepConfig, so one step row must carry the
 * columns of all three. A missing key throws KeyNotFoundException from the dictionary indexer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds a step's three positions, ratios, and range and trigger values, all read from the step's
/// row.
/// </summary>
public class KeyState {
    public Vector3 position_A;
    public Vector3 position_B;
    public Vector3 position_C;
    public float down_up_ratio;
    public float left_up_ratio;
    public float right_up_ratio;
    public float positionRange;
    public float positionTrigger;
    public float rotationRange;
    public float rotationTrigger;
    public Vector3 triggerLogoPosition;

    public KeyState(Dictionary<string, string> dict) {
        position_A = new Vector3();
        string str = dict["position_A"];
        List<float> list = new List<float>();
        GameManager.LuaTableToList<float>(str, list);
        // Each position cell must yield at least three numbers, which fill x, y and z through the
        // Vector3 indexer; a shorter list throws ArgumentOutOfRangeException.
        for (int i = 0; i < 3; i++) {
            position_A[i] = list[i];
        }
        position_B = new Vector3();
        str = dict["position_B"];
        list = new List<float>();
        GameManager.LuaTableToList<float>(str, list);
        for (int j = 0; j < 3; j++) {
            position_B[j] = list[j];
        }
        position_C = new Vector3();
        str = dict["position_C"];
        list = new List<float>();
        GameManager.LuaTableToList<float>(str, list);
        for (int k = 0; k < 3; k++) {
            position_C[k] = list[k];
        }
        // The tables write "0.5" with a dot, whatever the machine's decimal separator.
        down_up_ratio = float.Parse(dict["down_up_ratio"], CultureInfo.InvariantCulture);
        left_up_ratio = float.Parse(dict["left_up_ratio"], CultureInfo.InvariantCulture);
        right_up_ratio = float.Parse(dict["right_up_ratio"], CultureInfo.InvariantCulture);
        positionRange = float.Parse(dict["positionRange"], CultureInfo.InvariantCulture);
        positionTrigger = float.Parse(dict["positionTrigger"], CultureInfo.InvariantCulture);
        rotationRange = float.Parse(dict["rotationRange"], CultureInfo.InvariantCulture);
        rotationTrigger = float.Parse(dict["rotationTrigger"], CultureInfo.InvariantCulture);
        triggerLogoPosition = new Vector3();
        str = dict["triggerLogoPosition"];
        list = new List<float>();
        GameManager.LuaTableToList<float>(str, list);
        // A logo-position cell with fewer than three numbers, such as an empty table, falls back
        // to a copy of position_A's x, y and z.
        if(list.Count < 3)
        {
            list = new List<float>() { 0, 0, 0 };
            for (int i = 0; i < 3; i++)
            {
                list[i] = position_A[i];
            }
        }
        for (int h = 0; h < 3; h++) {
            triggerLogoPosition[h] = list[h];
        }
    }
}

/// <summary>
/// Lists the step ids that clear a level and the state each listed mechanism must be in.
/// </summary>
public class LevelConfig{
        public List<int> clearSteps;
        public Dictionary<int,int> clearMechanismDict;
        public LevelConfig(Dictionary<string, string> dict){
            clearSteps = new List<int>();

            string clearStepsStr = dict["clearSteps"];
            GameManager.LuaTableToList<int>(clearStepsStr,clearSteps);

            List<int> clearMechanism = new List<int>();
            string clearMechanismStr = dict["clearMechanisms"];
            GameManager.LuaTableToList<int>(clearMechanismStr,clearMechanism);

            List<int> clearMechanismState = new List<int>();
            string clearMechanismStateStr = dict["clearMechanismStates"];
            GameManager.LuaTableToList<int>(clearMechanismStateStr,clearMechanismState);

            clearMechanismDict = new Dictionary<int,int>();
            // clearMechanisms and clearMechanismStates are paired by index, so {3,5} with {1,0}
            // gives 3→1 and 5→0. The state list needs at least as many entries as the mechanism
            // list, and a repeated mechanism id makes Add throw ArgumentException.
            for(int i = 0;i < clearMechanism.Count;i++){
                int m = clearMechanism[i];
                int state = clearMechanismState[i];
                clearMechanismDict.Add(m,state);
            }
        }
}

public class MechanismState{
        public int stateIndex;
        public int stateCount;
        public bool stateCd;
        public List<string> stateCut;

        public  MechanismState(Dictionary<string,string> dict){
            stateIndex = 0;
            stateCut = new List<string>();
            // Reads at most the columns state1Cut to state4Cut and stops at the first empty one.
            // Filled state1Cut and state2Cut with an empty state3Cut give stateCount 2, even if
            // state4Cut is filled.
            for(int i = 1;i <= 4;i++){
                string cut = dict["state" + i + "Cut"];
                if(cut.Length == 0)
                    break;
                stateCut.Add(cut);
            }
            stateCount= stateCut.Count;
            stateCd = false;
        }
}
/// <summary>
/// Holds the id lists from a step row's clear and reset columns.
/// </summary>
public class StepConfig{
        public List<int> clear;
        public List<int> reset;
        public StepConfig(Dictionary<string,string> dict){
            string clearStr = dict["clear"];
            clear = new List<int>();
            GameManager.LuaTableToList<int>(clearStr,clear);
            string resetStr = dict["reset"];
            reset = new List<int>();
            GameManager.LuaTableToList<int>(resetStr,reset);
        }
    }
public class StepState{
        /// <summary>
        /// A step starts as STEP_INACTIVE; isActive and isFinish each test process against a single
        /// value.
        /// </summary>
        public enum StepProcess{ 
            STEP_INACTIVE,
            STEP_ACTIVE,
            STEP_FINISH
        }

        public StepProcess process;
        public int stepId;
        public KeyState keyState;
        public StepConfig stepConfig;
        public List<int> preId;
        public Dictionary<int,int> preMechanismDict;

        public StepState(Dictionary<string, string> dict) {
            process = StepProcess.STEP_INACTIVE;
            stepId = int.Parse(dict["stepId"]);

            preId = new List<int>();
            string preIdStr = dict["preId"];
            GameManager.LuaTableToList<int>(preIdStr,preId);

            List<int> preMechanism = new List<int>();
            string preMechanismStr = dict["preMechanismId"];
            GameManager.LuaTableToList<int>(preMechanismStr,preMechanism);

            List<int> preState = new List<int>();
            string preStateStr = dict["preState"];
            GameManager.LuaTableToList<int>(preStateStr,preState);
            preMechanismDict = new Dictionary<int,int>();
            // The same index pairing as in LevelConfig: preMechanismId[i] maps to preState[i], and
            // a repeated id throws.
            for(int i = 0;i < preMechanism.Count;i++){
                int m = preMechanism[i];
                int state = preState[i];
                preMechanismDict.Add(m,state);
            }
            
            // Both constructors read the same row, so it must also carry the position, ratio,
            // trigger, clear and reset columns.
            keyState = new KeyState(dict);
            stepConfig = new StepConfig(dict);
        }

        public bool isFinish {
            get {
                return process == StepProcess.STEP_FINISH;
            }
        }

        public bool isActive {
            get {
                return process == StepProcess.STEP_ACTIVE;
            }
        }
    }
