/*
 * Plain data holder pairing a grid size with a pattern number.
 */
using UnityEngine;

public class GridConfig {
	public int size;

	public int pattern;
}
