/*
 * Maps names to boolean flags in a Hashtable. getValue returns the boxed flag, or null for a name
 * never set.
 */
using System.Collections;

[System.Serializable]
public class SkillSpecialChance
{
    private Hashtable hash;

    public SkillSpecialChance()
    {
        hash = new Hashtable();
    }

    public virtual void setValue(string name, bool value)
    {
        hash[name] = value;
    }

    public virtual object getValue(string name)
    {
        return hash[name];
    }
}
