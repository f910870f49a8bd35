using UnityEngine;
using System;

namespace Slate
{
    /// <summary>
    /// Plays a scene cutscene found by name. Callers make a controller per call, bind it with
    /// instance(name) and may bind it again to another cutscene; a callback belongs to the play
    /// that was asked for it and runs when that section ends.
    /// </summary>
    public class CutsceneController
    {
        private Cutscene _cutscene;

        public void instance(string cutsceneName)
        {
            _cutscene = GameObject.Find(cutsceneName).GetComponent<Cutscene>();
        }

        public void PlayOnlyOneSection(string sectionName)
        {
            _cutscene.PlaySection(sectionName);
        }

        public void PlaySectionAndGetResponse(string sectionName, Action callback)
        {
            _cutscene.PlaySection(sectionName, Cutscene.WrapMode.Once, callback);
        }

        public void PlaySectionAndGetResponse<T>(string sectionName, Action<T> callback, T param)
        {
            _cutscene.PlaySection(sectionName, Cutscene.WrapMode.Once, () => callback(param));
        }

        /// <summary>
        /// Only the map's show-in uses this; it plays and answers as PlaySectionAndGetResponse.
        /// </summary>
        public void PlaySectionStopSlideAndGetResponse(string sectionName, Action callback)
        {
            PlaySectionAndGetResponse(sectionName, callback);
        }

        public void Play(float startTime = 0f)
        {
            _cutscene.Play(startTime);
        }

        /// <summary>
        /// Runs back from the cutscene's end to startTime, e.g. 0 undoes the whole cutscene.
        /// </summary>
        public void PlayReverse(float startTime = 0f)
        {
            _cutscene.PlayReverse(startTime, _cutscene.length);
        }

        // A stopped play does not call back.
        public void Stop()
        {
            _cutscene.Stop();
        }

        public void Pause()
        {
            _cutscene.Pause();
        }
    }
}
