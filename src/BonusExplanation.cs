/*
 * Holds one bonus's display text. The one-argument constructor sets score and need to "???", the
 * marker that Node shows greyed out.
 */
using UnityEngine;

public struct BonusExplanation
{
    public string name;
    public string score;
    public string need;

    public BonusExplanation(string name)
    {
        this.name = name;
        this.score = "???";
        this.need = "???";
    }

    public BonusExplanation(string name, string score, string need)
    {
        this.name = name;
        this.score = score;
        this.need = need;
    }
}
