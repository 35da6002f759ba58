/*
 * Recomputes a test speed on every Update and on enable, in edit mode too: a random base raised by
 * the speed skill percent, with the part above the life share passed through the slow skill.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class TestUnitSpeed : MonoBehaviour {

	public float currentSpeed;
	public float speedFrom;
	public float speedTo;

	public float skillSpeedValue = 20;
	public float skillSpeedSlowValue = 50;

	public float lifesMax = 100;
	public float lifes = 100;

	public void OnEnable ()
	{
		Update ();
	}

	/// <summary>
	/// Расчет скорости с учетом всего, что у нас есть. Скиллы, жизни и т.д.
	/// </summary>
	public void Update () {
		currentSpeed = Random.Range(speedFrom, speedTo);
		currentSpeed = getValue(skillSpeedValue, currentSpeed, SkillType.Plus);
		float source = currentSpeed;
		float speedLifes = source * getLifesProc() / 100;

		// slowedPart is the remainder minus its ceiled slow percent, so the speed becomes the life
		// share plus that percent; with full lives, base 50 and skill 20, the result is 60.
		float speedNoLifes = source - speedLifes;
		if (speedNoLifes > 0) {
			float slowedPart = getValue(skillSpeedSlowValue, speedNoLifes, SkillType.Minus);
			currentSpeed = speedLifes + (speedNoLifes - slowedPart);
		} else {
			currentSpeed = speedLifes;	
		}
	}

	/// <summary>
	/// Value in Procent 0....100
	/// </summary>
	public float getLifesProc() {
		if (lifesMax == 0)
			return 0;
		return lifes*100/lifesMax;
	}
	public int getValue(float value, float val, SkillType skillType) {
		float valuePercent = Mathf.CeilToInt (val / 100 * value);
		return (skillType != SkillType.Minus) ? (int)(val + valuePercent) : (int)(val - valuePercent);
	}
}
