/*
 * Four components each play a full-screen movie from Start. The two ending-video ones set
 * App.noPauseMenu, start playback, wait two frames, then clear the flag and call the matching
 * Players follow-up.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Intro : MonoBehaviourExt {

    public override void Start() {
        Handheld.PlayFullScreenMovie("Intro.mov", Color.black, FullScreenMovieControlMode.Hidden);
    }
}

[Serializable]
public class IntroFww : MonoBehaviourExt {
    public override void Start() {
        // CancelOnInput lets input skip this movie, unlike the Hidden mode used by the others.
        Handheld.PlayFullScreenMovie("Fww.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }
}

[Serializable]
public class LastGameVideo : MonoBehaviourExt {
    public virtual IEnumerator Start() {

        App.noPauseMenu = true;
        Handheld.PlayFullScreenMovie("LastGameVideo.mp4", Color.black, FullScreenMovieControlMode.Hidden);

        // Two frames pass before the pause menu is allowed again and the follow-up runs.
        yield return null;
        yield return null;

        App.noPauseMenu = false;
        Players.afterLastGameVideo();
    }
}

[Serializable]
public class LastMapVideo : MonoBehaviourExt {
    public virtual IEnumerator Start() {
            
        App.noPauseMenu = true;
        Handheld.PlayFullScreenMovie("LastMapVideo.mp4", Color.black, FullScreenMovieControlMode.Hidden);

        yield return null;
        yield return null;

        App.noPauseMenu = false;
        Players.afterLastMapVideo();
    }
}
