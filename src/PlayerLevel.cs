/*
 * Serializable level row with XP bounds and a step, plus a status-and-array wrapper.
 */
using System;

[Serializable]
public class PlayerLevel
{
    public int toXp;
    public int id;
    public int fromXp;
    public int forwardStep;
}

public class PlayerLevelConfig
{
    public string status;
    public PlayerLevel[] data;
}
