/*
 * Shows a named float value on a UI Text label and lets it be highlighted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace HoloKit
{
    [RequireComponent(typeof(Text))]
    public class CalibrationParam : MonoBehaviour
    {
        /// <summary>
        /// Each frame Update reads the value through this callback and writes it to the label as
        /// "name = value". SetValue is only stored here.
        /// </summary>
        public Func<float> ValueOnUpdate { get; set; }
        public Action<float> SetValue { get; set; }

        private Text text;
        private bool isHighlighted;
        private void Awake()
        {
            // RequireComponent guarantees a Text exists, so this lookup succeeds and is cached
            // before Update or the IsHighlighted setter use it.
            text = this.GetComponent<Text>();
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Until a callback is assigned the label keeps whatever text it had.
            if (ValueOnUpdate != null)
            {
                float value = ValueOnUpdate();
                text.text = string.Format("{0} = {1}", this.name, value);
            }
        }

        public bool IsHighlighted
        {
            get
            {
                return isHighlighted;
            }

            set
            {
                isHighlighted = value;
                // Highlighted labels turn opaque yellow, and the rest turn dark gray.
                text.color = isHighlighted ? new Color(1, 1, 0, 1) : new Color(0.3f, 0.3f, 0.3f, 1);
            }
        }
    }
}
