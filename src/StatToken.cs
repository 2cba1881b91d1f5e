using UnityEngine;
using System.Collections.Generic;  // IList<>, List<>
using System.Text;  // StringBuilder

/// <summary>
/// Stat token holds an amount for a specific stat
/// </summary>

public class StatToken 
{
	public GearStat stat;
	/// <summary>
	/// A float, so the tooltip can show fractional values such as "+1.5".
	/// </summary>
	public float allocation = 0;
	
	public StatToken( GearStat _stat, float _points)
	{
		this.stat = _stat;
		this.allocation = _points;
	}
	
	public float Allocation
	{
		get { return allocation;}
		set { allocation = value;}
	}
	public GearStat Stat { get {return stat;} }
}
