/// <summary>
/// Sets the attached camera's near clip plane to 10 units at start, if a camera exists.
/// </summary>
[System.Serializable]
public class CameraNearDevice : MonoBehaviourExt
{
    public CameraNearDevice()
    {
    }
    public override void Start()
    {
        if (this.camera != null)
        {
            this.camera.nearClipPlane = 10f;
        }
    }
}
