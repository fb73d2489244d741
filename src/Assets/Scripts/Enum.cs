/*
 * Declares enums for monster tiers, martial schools, rebirth counts, ranking kinds and item
 * locations, with the first three marked serializable.
 */
using System;
using UnityEngine;

[Serializable]
public enum MonsterStrength
{
	Normal,
	Commonly,
	SmallHead,
	Lord,
	EVIL
}

[Serializable]
public enum Art
{
	ShaoLin,
	XingXiu,
	TianShan,
	MingJiao,
	MuRong,
	GaiBang,
	/// <summary>
	/// Set to -100 so it stays outside the 0 to 5 range of the real schools.
	/// </summary>
	NONE = -100
}

[Serializable]
public enum Rebirth
{
	Zero,
	One,
	Two,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight,
	Nine,
	/// <summary>
	/// Also -100, outside the 0 to 9 range of the rebirth steps.
	/// </summary>
	None = -100
}

public enum RankType
{
	RankCe,
	RankAnswer,
	RankLevel,
	RankPVP,
	RankEndless
}

public enum ItemState
{
	Knapsack,
	YBShop,
	MBShop,
	OnBody
}
