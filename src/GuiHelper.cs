/*
 * Declares a screen-corner enum and generic callback delegates that return nothing and take zero
 * to three arguments.
 */
using UnityEngine;

public enum Corner {TopLeft = 0, TopRight, BottomLeft, BottomRight}

#region Callbacks

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1, U arg2);
public delegate void Callback<T,U,V>(T arg1, U arg2, V arg3);

#endregion
