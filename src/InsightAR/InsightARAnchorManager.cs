/*
 * Keeps one scene GameObject for each AR plane anchor, keyed by the anchor's identifier string.
 * Constructing the manager, which Inst does lazily, subscribes the static AddAnchor, UpdateAnchor
 * and RemoveAnchor to the InsightARInterface plane events, and those handlers always reach the map
 * through Inst. Adding creates a plane through InsightARUtility, updating moves it to the new
 * anchor pose, removing destroys it, and Destroy clears them all.
 */
using System.Collections.Generic;

using UnityEngine;

using System.Linq;

namespace InsightAR
{
    public class InsightARAnchorManager
    {
        private Dictionary<string, InsightARPlaneAnchorGameObject> planeAnchorMap = new Dictionary<string, InsightARPlaneAnchorGameObject>();
        private Dictionary<string, GameObject> planeObjMap;

        static InsightARAnchorManager _inst = null;
        static public InsightARAnchorManager Inst
        {
            get
            {
                // Created on first read; assigning Inst swaps the instance that the static
                // handlers work on.
                if(_inst == null)
                    _inst = new InsightARAnchorManager();
                return _inst;
            }
            set
            {
                _inst = value;
            }
        }

        public InsightARAnchorManager()
        {
            // Each construction subscribes the same static handlers again, and this class never
            // unsubscribes them, so every extra instance makes each plane event run them one more
            // time.
            InsightARInterface.planeAddedAction += AddAnchor;
            InsightARInterface.planeUpdatedAction += UpdateAnchor;
            InsightARInterface.planeRemovedAction += RemoveAnchor;
        }

        static public void AddAnchor(InsightARPlaneAnchor arPlaneAnchor)
        {
            UnityEngine.Debug.Log("Unity Call Add Anchor " + arPlaneAnchor.identifier);
            GameObject _plane = InsightARUtility.CreatePlaneInScene(arPlaneAnchor);
            _plane.AddComponent<DontDestroyOnLoad>();

            InsightARPlaneAnchorGameObject insightAnchorGo = new InsightARPlaneAnchorGameObject();
            insightAnchorGo.planeAnchor = arPlaneAnchor;
            insightAnchorGo.gameObject = _plane;

            // Dictionary.Add throws ArgumentException for an identifier already in the map, after
            // the plane above has been created.
            Inst.planeAnchorMap.Add(arPlaneAnchor.identifier, insightAnchorGo);
        }



        static public void RemoveAnchor(InsightARPlaneAnchor arPlaneAnchor)
        {

            UnityEngine.Debug.Log("Unity Call Remove Anchor " + arPlaneAnchor.identifier);
            // Events for an identifier not in the map are ignored; nothing is created or
            // destroyed.
            if (Inst.planeAnchorMap.ContainsKey(arPlaneAnchor.identifier))
            {
                InsightARPlaneAnchorGameObject planeGo = Inst.planeAnchorMap[arPlaneAnchor.identifier];
                UnityEngine.Object.Destroy(planeGo.gameObject);
                Inst.planeAnchorMap.Remove(arPlaneAnchor.identifier);
            }

           
        }
        static public void UpdateAnchor(InsightARPlaneAnchor arPlaneAnchor)
        {

            UnityEngine.Debug.Log("Unity Call Update  Anchor " + arPlaneAnchor.identifier);
            if (Inst.planeAnchorMap.ContainsKey(arPlaneAnchor.identifier))
            {
                InsightARPlaneAnchorGameObject planeGo = Inst.planeAnchorMap[arPlaneAnchor.identifier];
                InsightARUtility.UpdatePlaneWithAnchorTransform(planeGo.gameObject, arPlaneAnchor);
                planeGo.planeAnchor = arPlaneAnchor;
                Inst.planeAnchorMap[arPlaneAnchor.identifier] = planeGo;
            }
        }

        /// <summary>
        /// Unlike the static overload, this works on this instance's own map, not on Inst's.
        /// </summary>
        public void UpdateAnchor(InsightARPlaneAnchor arPlaneAnchor, System.IntPtr pHandler)
        {

            UnityEngine.Debug.Log("Unity Call Update  Anchor " + arPlaneAnchor.identifier);
            if (planeAnchorMap.ContainsKey(arPlaneAnchor.identifier))
            {
                InsightARPlaneAnchorGameObject planeGo = planeAnchorMap[arPlaneAnchor.identifier];
                InsightARUtility.UpdatePlaneWithAnchorTransform(planeGo.gameObject, arPlaneAnchor);
                planeGo.planeAnchor = arPlaneAnchor;
                planeAnchorMap[arPlaneAnchor.identifier] = planeGo;
            }
        }

        private static System.Action<InsightARPlaneAnchor> planeAddedHandler;
        private static System.Action<InsightARPlaneAnchor> planeUpdatedHandler;
        private static System.Action<InsightARPlaneAnchor> planeRemovedHandler;
        public void Destroy()
        {
            // GetCurrentPlaneAnchors gives a copy of the values. Unity destroys the objects at the
            // end of the frame while the map is emptied at once, and the event subscriptions stay
            // in place.
            foreach (InsightARPlaneAnchorGameObject planeObj in GetCurrentPlaneAnchors())
            {
                Object.Destroy(planeObj.gameObject);
            }
            planeAnchorMap.Clear();
        }

        public List<InsightARPlaneAnchorGameObject> GetCurrentPlaneAnchors()
        {
            return planeAnchorMap.Values.ToList();
        }

    }

}
