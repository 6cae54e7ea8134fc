/*
 * Holds a booster's name paired with a sprite identifier string.
 */
using UnityEngine;

public class CustomizationBooster
{
    public string name;

    public string sprite;

    public CustomizationBooster(string name, string sprite)
    {
        this.name = name;
        this.sprite = sprite;
    }
}
