/*
 * Switches the weather to a randomly chosen kind that differs from the current one, shows it on
 * sprites 1 to 3, and holds that change on the environment until death clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Game.State;
using Com.Data.Database;

namespace Code.Actor
{
	///天气楼层：随机生成一种与当前不同的天气情况。
	
	///天气情况表：
	///主要元素：
	///晴天
	///雨天
	///雪天
	
	public class Tower_TianQi : Tower 
	{
		private WeatherType type;

		protected override IEnumerator UpdateActor ()
		{
			int _weatherType = (int)cacheRuntimeGame.environment.current;
			
			int _type;
			while (true)
			{
				// Random.Range with ints excludes the upper bound, so the candidates are 1, 2 and
				// 3. If the current weather is none of these, the first pick is kept.
				_type = UnityEngine.Random.Range(1, 4);
				if (_type != _weatherType)
					break;
			}

			ChangeWeather((WeatherType)_type);
			cacheRuntimeGame.environment.AddWeatherChange(this, (WeatherType)_type, float.MaxValue);

			while (true)
			{
				Com.Game.State.BaseTowerStateInfo.tianQiTowerBuildBlockTime = 40f; //每次回合循环确保楼层无法再放置

				yield return 0;
			}
		}
		
		public void ChangeWeather(WeatherType weather)
		{
			// A weather value outside the three cases leaves the sprite name unchanged but still
			// resizes the sprite.
			for (int i = 1; i <= 3; i++)
			{
				switch (weather)
				{
				case WeatherType.Sunny:
					this.sprites[i].spriteName = "天气楼层_阳光";
					break;
				case WeatherType.Rain:
					this.sprites[i].spriteName = "天气楼层_下雨";
					break;
				case WeatherType.Snow:
					this.sprites[i].spriteName = "天气楼层_下雪";
					break;
				}
				
				this.sprites[i].MakePixelPerfect();
			}
		}

		public override void Dead ()
		{
			cacheRuntimeGame.environment.ClearWeatherChange(this);

			base.Dead ();
		}
	}
}
