// Stand-in for the camera image effects (Unity Pro Standard Assets and custom ones): plain components holding their values; nothing is rendered here.
using UnityEngine;

public class TiltShift : MonoBehaviour
{
}

public class ContrastStretchEffect : MonoBehaviour
{
}

public class AntialiasingAsPostEffect : MonoBehaviour
{
}

public class GrayscaleSaturationEffect : MonoBehaviour
{
	public float saturation = 1f;
}

public class Vignetting : MonoBehaviour
{
	public float intensity = 0.375f;
}
