/*
 * Holds one global static flag, false by default.
 */
using UnityEngine;

public class Repeat
{
    public static bool repeat= false;
}
