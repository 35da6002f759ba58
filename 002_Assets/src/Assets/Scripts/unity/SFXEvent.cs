/*
 * Plays its configured sounds when the chosen trigger fires: start, enable, disable, click or a
 * manual call. Awake hands the sound list to the base class before any play. Enable and disable
 * triggers play only while a sound manager exists and reports being in game.
 */
using UnityEngine;

public class SFXEvent : SFXEventBehaviour
{
    public SFXEventBehaviour.Events onEvent;
    public SFXEventBehaviour.Style playStyle;
    public SFXEventBehaviour.SoundList[] playSounds;
    
    public void Awake() {
        this.Init(playSounds);
    }

    // Use this for initialization
    public void Start() {
        if (onEvent == Events.OnStart) {
            this.Play();
        }
    }

    public void OnManual() {
        if (onEvent == Events.ManualEvent) {
            this.Play();
        }
    }

    public void OnEnable() {
        if (SFXMain.instance == null) return;
        if (!SFXMain.instance.inGame()) return;

        if (onEvent == Events.OnEnable) {
            this.Play();
        }
    }

    public void OnDisable() {
        if (SFXMain.instance == null) return;
        if (!SFXMain.instance.inGame()) return;

        
        if (onEvent == Events.OnDisable) {
            this.Play();
        }
    }

    public void OnClick() {
        if (this.onEvent == Events.OnClick) {
            this.Play();
        }
    }
    
    public void Play() {
        base.PlaySound(playSounds, playStyle);
    }

    public void Play(SFXEventBehaviour.SoundList.SoundFiles soundFile) {
        // Only ManualEvent components react here, and only the first sound list is used, so an
        // empty playSounds array throws.
        if (onEvent == Events.ManualEvent) {
            base.PlaySound(playSounds[0], soundFile, playStyle);
        }
    }
}
