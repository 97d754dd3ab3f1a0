/*
 * Serializable holder for a two-dimensional grid of bool values.
 */
using System;

[Serializable]
public class Obj
{
    public bool[,] values;
}
