/*
 * Gives the abstract show and hide methods non-abstract names that forward to each subclass's
 * implementation.
 */
using UnityEngine;

public abstract class WindowExt : IgnoreTime
{
    public abstract void hide();
    public abstract void show();
    public abstract void show(float time);

    public void hideExt() {
        hide();
    }

    public void showExt() {
        show();
    }

    public void showExt(float time) {
        show(time);
    }
}
