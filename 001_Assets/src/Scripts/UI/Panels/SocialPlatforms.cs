/// <summary>
/// Holds a button reference, plus the screenshot file name and the two permission names that the
/// constructor assigns.
/// </summary>
[System.Serializable]
public class SocialPlatforms : MonoBehaviourExt
{
    public UnityEngine.GameObject button;
    private bool posted;
    private string screenshotFilename;
    private string[] needPermissions;
    public SocialPlatforms()
    {
        this.screenshotFilename = "winWindowScreenshot.png";
        this.needPermissions = new string[] {"publish_actions", "publish_stream"};
    }
    public override void Start()
    {
    }
}
