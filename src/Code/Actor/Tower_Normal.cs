/*
 * A tower with no behaviour of its own beyond a material tag chosen in the inspector. Its update
 * routine calls ShowAll once and then idles on every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.Game;

namespace Code.Actor
{
	public class Tower_Normal : Tower
	{
		public enum TowerType
		{
			ICE,
			WOOD,
			STONE,
			METEL,
		}
		
		public TowerType type;
		
		public Tower_Normal ()
		{
		}
		
		public override void Active()
		{
			base.Active();
		}

		protected override IEnumerator UpdateActor ()
		{
			ShowAll();
			
			while (true)
			{
				yield return 0;
			}
		}
	}
}
