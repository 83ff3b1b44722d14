/*
 * A static helper class for a Unity 2D game. It gives shortcuts to the running game
 * (BaseGame.runtimeGame, its actor collections and the GameManager singleton), and it provides
 * flat x/y geometry tests that ignore z. It also has checks against the world and camera bounds,
 * and hit queries that scan the tower, balloon and magic collections through DoAllHitable
 * callbacks. Finally it has pooled spawning of effects by resource path. No calls depend on each
 * other's order, but every world, camera and collection query reads runtimeGame, so those queries
 * only make sense while a game is running.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Com.Data.Database;
using Code.Actor;

public static class GameTools
{
	/// <summary>
	/// Predicate type that TestTowerQueue calls on each tower as it walks up the queue.
	/// </summary>
	public delegate bool TestTowerDelegate(Tower tower);
	/// <summary>
	/// The five magic actor kinds that FindAurativeTarget can report. FloatingCrystal doubles as
	/// the default out value when nothing is found, so callers must check the bool result before
	/// trusting the type.
	/// </summary>
	public enum DurativeTargetType
	{
		FloatingCrystal,
		QiuXingLei,
		XiaoXingYuYun,
		BingLingTi,
		BingXueXuanWo,
	}
	
	// 塔最普通的高度不会发生变化, 部分大塔需要计算高度偏移
	public const float TOWER_NORAML_HEIGHT = 0.0859375f;
	
	private static System.Action<bool> vi;
	
	/// <summary>
	/// Resource paths passed to PoolKit.ResPool as pool keys by the Create* methods.
	/// SLOW_DOWN_SYMBOL is used both to spawn and to return, so the sprite goes back to the pool it
	/// came from.
	/// </summary>
	public const string TOWER_BOMB = "MenuElement/Game/Tower/TowerBomb";
	public const string TOWER_TIME_COUNTOR = "MenuElement/Game/Tower/TowerTimeCount";
	public const string MAGIC_ORB_UNIT = "MenuElement/Game/Boss/MagicOrbUnit";
	public const string TOWER_FOG = "MenuElement/Game/Tower/TowerFog";
	public const string SUN_SHINE = "MenuElement/Game/Common/Sunshine";
	public const string SLOW_DOWN_SYMBOL = "MenuElement/Game/Common/SlowDownSymbol";
	
	#region Cache Helper
	
	/// <summary>
	/// 缓存Tower信息
	/// </summary>
	public static TowerCollection cacheTowerInfo
	{
		// None of these cache properties stores a value: each get reads BaseGame.runtimeGame
		// again, so it always reflects whichever game is currently set there.
		get { return Com.Game.BaseGame.runtimeGame.towerCollection; }
	}
	
	/// <summary>
	/// 缓存Balloon信息
	/// </summary>
	public static BalloonCollection cacheBalloonInfo
	{
		get { return Com.Game.BaseGame.runtimeGame.balloonCollection; }
	}
	
	/// <summary>
	/// 缓存mafgic信息
	/// </summary>
	public static MagicCollection cacheMagicInfo
	{
		get { return Com.Game.BaseGame.runtimeGame.magicCollection; }
	}
	
	/// <summary>
	/// 缓存Unit信息
	/// </summary>
	public static UnitCollection cacheUnitInfo
	{
		get { return Com.Game.BaseGame.runtimeGame.unitCollection; }
	}
	
	/// <summary>
	/// 缓存game manager
	/// </summary>
	public static Com.Game.GameManager cacheGameManager
	{
		get { return Singleton<Com.Game.GameManager>.IN; }
	}
	
	/// <summary>
	/// 缓存game runtime
	/// </summary>
	public static Com.Game.BaseGame cacheRuntimeGame
	{
		get { return Com.Game.BaseGame.runtimeGame; }
	}
	#endregion
	
	/// <summary>
	/// 随机函数接口
	/// </summary>
	public static int RandomSort( System.Object x, System.Object y )
	{
		// Ignores both arguments and returns 1 or -1 with roughly even odds, never 0. Used as a
		// sort comparison, it gives a random order.
		return UnityEngine.Random.value > 0.5f ? 1 : -1;
	}
	
	/// <summary>
	/// 获得游戏区域大小
	/// </summary>
	public static Vector2 GetGameSize()
	{
		return new Vector2( Screen.width, Screen.height );
	}
	
	/// <summary>
	/// 获得游戏宽高比
	/// </summary>
	public static float GetGameAspect()
	{
		Vector2 size = GetGameSize();

		// Width divided by height in pixels; for example, a 1920 by 1080 screen gives about 1.78.
		return size.x / size.y;
	}
	
	public static void SetWorldZ( Transform target, float z )
	{
		// Only z is replaced; x and y keep their current world values.
		Vector3 position = target.position;
		position.z = z;
		target.position = position;
	}

	// 移动target到指定位置
	public static void Move( Transform target, Vector2 pos )
	{
		Move( target, pos.x, pos.y );
	}

	// 移动target到指定位置
	public static void Move( Transform target, float x, float y )
	{
		Move( target, x, y, Space.World );
	}

	// 移动target到指定位置
	public static void Move( Transform target, float x, float y, Space space )
	{
		// Space chooses between world position and localPosition. In both branches only x and y
		// are overwritten, and the existing z is kept.
		if( space == Space.World )
		{
			Vector3 pos = target.position;
			pos.x = x;
			pos.y = y;
			target.position = pos;
		}
		else
		{
			Vector3 pos = target.localPosition;
			pos.x = x;
			pos.y = y;
			target.localPosition = pos;
		}
	}

	// 移动target到指定坐标X
	public static void MoveX( Transform target, float x )
	{
		// Reads the current world y so that only x changes; MoveY does the same for y.
		Move( target, x, target.position.y, Space.World );
	}

	// 移动target到指定坐标Y
	public static void MoveY( Transform target, float y )
	{
		Move( target, target.position.x, y, Space.World );
	}
	
	/// <summary>
	/// 检测物体是否在一个矩形区域内
	/// </summary>
	/// <param name="pos">引用物体的坐标</param>
	/// <param name="testPos">参照物体的坐标</param>
	/// <param name="testExtends">参照物体的半径</param>
	public static bool Test( Vector2 pos, Vector2 testPos, Vector2 testExtends )
	{
		// Point-in-rectangle test with inclusive edges, where testExtends are half sizes. For
		// example, pos (3,0) against testPos (0,0) with extends (3,1) is on the right edge and
		// returns true.
		if( pos.x < testPos.x - testExtends.x )
		{
			return false;
		}
		if( pos.x > testPos.x + testExtends.x )
		{
			return false;
		}
		if( pos.y < testPos.y - testExtends.y )
		{
			return false;
		}
		if( pos.y > testPos.y + testExtends.y )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 判断当前的pos是在pos0这个矩形的范围内
	/// </summary>
	public static bool Test( Vector2 pos0, Vector2 pos0Extends, Vector2 pos1, Vector2 pos1Extends )
	{
		// Overlap test for two boxes given as centre plus half size; touching edges count as
		// overlap. For example, pos0 (0,0) with extents (1,1) and pos1 (2,0) with extents (1,1)
		// meet at x=1 and return true. HitGlobalBounds relies on this overload.
		if( pos1.x + pos1Extends.x < pos0.x - pos0Extends.x )
		{
			return false;
		}
		if( pos1.x - pos1Extends.x > pos0.x + pos0Extends.x )
		{
			return false;
		}
		if( pos1.y + pos1Extends.y < pos0.y - pos0Extends.y )
		{
			return false;
		}
		if( pos1.y - pos1Extends.y > pos0.y + pos0Extends.y )
		{
			return false;
		}
		return true;
	}

	public static bool BoundTest( Bounds bound, Vector3 pos )
	{
		// Inclusive x/y containment in the bounds; z is not checked.
		Vector3 min = bound.min;
		Vector3 max = bound.max;
		if( pos.x < min.x )
		{
			return false;
		}
		if( pos.x > max.x )
		{
			return false;
		}
		if( pos.y < min.y )
		{
			return false;
		}
		if( pos.y > max.y )
		{
			return false;
		}
		return true;
	}

	public static bool BoundTest( Bounds a, Bounds b )
	{
		Vector3 a_min = a.min;
		Vector3 a_max = a.max;
		Vector3 b_min = b.min;
		Vector3 b_max = b.max;
		// Bounds overlap on x and y only, with shared edges counting as a hit. Test(Bounds,
		// Bounds) below computes the same result.
		if( b_min.x > a_max.x )
		{
			return false;
		}
		if( b_max.x < a_min.x )
		{
			return false;
		}
		if( b_min.y > a_max.y )
		{
			return false;
		}
		if( b_max.y < a_min.y )
		{
			return false;
		}
		return true;
	}
	
	public static bool HitTest( Bounds bounds, bool isMouseDown )
	{
		// With isMouseDown true, the test fails unless a touch is active. With false, the current
		// pointer position is tested whether or not it is pressed.
		if( isMouseDown && Toucher.isTouch == false )
		{
			return false;
		}
		
		// Converts the pointer through UICamera.mainCamera, while VolumeMouseTest uses
		// GameObjectReference.mainUICamera instead.
		Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint( Toucher.mousePosition );
		Vector3 min = bounds.min;
		Vector3 max = bounds.max;
		if( pos.x < min.x )
		{
			return false;
		}
		if( pos.x > max.x )
		{
			return false;
		}
		if( pos.y < min.y )
		{
			return false;
		}
		if( pos.y > max.y )
		{
			return false;
		}
		return true;
	}

	public static bool VolumeMouseTest( ActorVolume volume, bool isMouseDown )
	{
		if( isMouseDown && Toucher.isTouch == false )
		{
			return false;
		}
		
		Vector3 pos = Singleton<Com.Game.GameObjectReference>.IN.mainUICamera.ScreenToWorldPoint( Toucher.mousePosition );
		// Zero extents make the volume test a point test at the pointer's world position.
		if( volume.HitTest( pos, Vector3.zero ) )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 判断世界坐标是否在有效范围之内-除了底部
	/// </summary>
	public static bool IsOutOfWorldExceptBottom( float x, float y )
	{
		// min.y is never checked, so points below the world still count as inside; only the left,
		// right and top edges reject.
		Bounds bound = cacheRuntimeGame.worldBound;
		if( x < bound.min.x )
		{
			return true;
		}
		else if( x > bound.max.x )
		{
			return true;
		}
		else if( y > bound.max.y )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 判断世界坐标是否在有效范围之内
	/// </summary>
	public static bool IsOutOfWorld( float x, float y )
	{
		// A point exactly on an edge is inside; any coordinate past min or max on x or y is
		// outside.
		Bounds bound = cacheRuntimeGame.worldBound;
		if( x < bound.min.x )
		{
			return true;
		}
		else if( x > bound.max.x )
		{
			return true;
		}
		else if( y < bound.min.y )
		{
			return true;
		}
		else if( y > bound.max.y )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 判断世界坐标是否在有效范围之内
	/// </summary>
	public static bool IsOutOfWorld( Vector3 world )
	{
		return GameTools.IsOutOfWorld( world.x, world.y );
	}
	
	/// <summary>
	/// 判断世界坐标是否在有效范围之内-除了底部
	/// </summary>
	public static bool IsOutOfWorldExceptBottom( Vector3 world )
	{
		return GameTools.IsOutOfWorldExceptBottom( world.x, world.y );
	}
	
	/// <summary>
	/// 判断世界坐标是否在有效范围之内
	/// </summary>
	public static bool IsOutOfWorld( Vector3 center, Vector3 extends )
	{
		Bounds bound = cacheRuntimeGame.worldBound;
		// True only when the whole box lies beyond one edge; a partial overlap counts as inside.
		// For example, with bound.min.x 0, centre x -2 and extents.x 1, the box's right side is at
		// -1, which is below 0, so the method returns true.
		if( ( center.x + extends.x ) < bound.min.x )
		{
			return true;
		}
		else if( ( center.x - extends.x ) > bound.max.x )
		{
			return true;
		}
		else if( ( center.y + extends.y ) < bound.min.y )
		{
			return true;
		}
		else if( ( center.y - extends.y ) > bound.max.y )
		{
			return true;
		}
		return false;
	}

	public static bool IsOutOfWorldX( float x, float offset )
	{
		// Same whole-span test as the box overload, on the world x range only, with offset as the
		// half width.
		Bounds bound = cacheRuntimeGame.worldBound;
		if( ( x + offset ) < bound.min.x )
		{
			return true;
		}
		else if( ( x - offset ) > bound.max.x )
		{
			return true;
		}
		return false;
	}

	public static bool IsOutOfWorldY( float y, float offset )
	{
		// Unlike IsOutOfWorldX, the vertical test reads cameraBound rather than worldBound, so it
		// gives the same result as IsOutOfCameraY.
		Bounds bound = cacheRuntimeGame.cameraBound;
		if( ( y + offset ) < bound.min.y )
		{
			return true;
		}
		else if( ( y - offset ) > bound.max.y )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 判断世界坐标是否在游戏画面上
	/// </summary>
	public static bool IsOutOfCamera( float x, float y )
	{
		// Same inclusive point test as IsOutOfWorld, but against the visible camera area.
		Bounds bound = cacheRuntimeGame.cameraBound;
		if( x < bound.min.x )
		{
			return true;
		}
		else if( x > bound.max.x )
		{
			return true;
		}
		else if( y < bound.min.y )
		{
			return true;
		}
		else if( y > bound.max.y )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 判断世界坐标是否在游戏画面上
	/// </summary>
	public static bool IsOutOfCamera( Vector3 world )
	{
		return IsOutOfCamera( world.x, world.y );
	}
	
	/// <summary>
	/// 判断物体是否在游戏区域内
	/// </summary>
	public static bool IsOutOfCamera( Vector3 center, Vector3 extends )
	{
		// True only when the box given by centre and half extents lies entirely past one camera
		// edge.
		Bounds bound = cacheRuntimeGame.cameraBound;
		if( ( center.x + extends.x ) < bound.min.x )
		{
			return true;
		}
		else if( ( center.x - extends.x ) > bound.max.x )
		{
			return true;
		}
		else if( ( center.y + extends.y ) < bound.min.y )
		{
			return true;
		}
		else if( ( center.y - extends.y ) > bound.max.y )
		{
			return true;
		}
		return false;
	}

	public static bool IsOutOfCameraX( float x, float offset )
	{
		Bounds bound = cacheRuntimeGame.cameraBound;
		if( ( x + offset ) < bound.min.x )
		{
			return true;
		}
		else if( ( x - offset ) > bound.max.x )
		{
			return true;
		}
		return false;
	}

	public static bool IsOutOfCameraY( float y, float offset )
	{
		Bounds bound = cacheRuntimeGame.cameraBound;
		if( ( y + offset ) < bound.min.y )
		{
			return true;
		}
		else if( ( y - offset ) > bound.max.y )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 判断坐标是否在指定范围
	/// </summary>
	public static bool IsOutOfBound( Bounds bound, Vector3 world )
	{
		// The inverse of BoundTest for a point: edges count as inside, and z is ignored.
		if( world.x < bound.min.x )
		{
			return true;
		}
		else if( world.x > bound.max.x )
		{
			return true;
		}
		else if( world.y < bound.min.y )
		{
			return true;
		}
		else if( world.y > bound.max.y )
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 当前坐标按点是否在一个区域内
	/// </summary>
	public static bool IsPositionBlock( Vector3 world )
	{
		// 没有任何限制区域
		if( Singleton<Com.Game.GameObjectReference>.IN.BCC_UIBlockCollider == null || Singleton<Com.Game.GameObjectReference>.IN.BCC_UIBlockCollider.Length == 0 )
		{
			return false;
		}
		// A point is blocked as soon as it lies inside, edges included, the bounds of any UI block
		// collider. The null or empty check above makes every point unblocked when no colliders
		// are set.
		for( int i = 0; i < Singleton<Com.Game.GameObjectReference>.IN.BCC_UIBlockCollider.Length; ++i )
		{
			Bounds bounds = Singleton<Com.Game.GameObjectReference>.IN.BCC_UIBlockCollider[i].bounds;
			if( GameTools.IsOutOfBound( bounds, world ) == false )
			{
				return true;
			}
		}
		return false;
	}
	
	public static float Angle( Vector2 vector, Vector2 vLhs)
	{
		// Signed difference of the two vectors' polar angles, scaled from radians to degrees and
		// not wrapped, so the result can range from -360 to 360. For example, (0,1) against (1,0)
		// gives 90 - 0 = 90.
		return (Mathf.Atan2(vector.y, vector.x) - Mathf.Atan2(vLhs.y, vLhs.x)) * 57.29578f;
	}
	
	public static bool FindFloatingCrystal( bool isLeft, out MagicActor magic )
	{
		// The callback stores a floating crystal on the requested side, using isHitOnLeft when
		// isLeft is true and its negation otherwise. The method reports success whenever the
		// callback stored one.
		MagicActor _target = null;
		cacheRuntimeGame.magicCollection.DoAllHitable( delegate( MagicActor m ) {
			// 悬浮水晶要判断左侧硬币和右侧硬币
			if( ( m is MagicActor_Wind_FloatingCrystal ) )
			{
				Vector3 pos = m.position;
				if( isLeft )
				{
					if( m.isHitOnLeft )
					{
						_target = m;
						return true;
					}
				}
				else
				{
					if( m.isHitOnLeft == false )
					{
						_target = m;
						return true;
					}
				}
			}
			return false;
		} );
		magic = _target;
		return magic != null;
	}
	
	public static bool FindAurativeTarget( Vector3 pos, bool isLeft, out MagicActor target, out DurativeTargetType type )
	{
		// Three parallel lists that are filled together, so one index refers to the same actor,
		// its position and its kind.
		List<DurativeTargetType> _type = new List<DurativeTargetType>();
		List<MagicActor> _seed = new List<MagicActor>();
		List<Vector3> _pos = new List<Vector3>();
		cacheRuntimeGame.magicCollection.DoAllHitable( delegate( MagicActor m ) {
			if( m is MagicActor_L_QiuXingLei )
			{
				Vector3 p = m.position;
				// Side filter: with isLeft true it keeps actors with isHitOnLeft set, and with
				// isLeft false it keeps the others.
				if( isLeft == true ? m.isHitOnLeft : m.isHitOnLeft == false )
				{
					_seed.Add( m );
					_pos.Add( p );
					_type.Add( DurativeTargetType.QiuXingLei );
				}
			}
			else if( m is MagicActor_L_XiaoXingYuYun )
			{
				Vector3 p = m.position;
				if( isLeft == true ? m.isHitOnLeft : m.isHitOnLeft == false )
				{
					_seed.Add( m );
					_pos.Add( p );
					_type.Add( DurativeTargetType.XiaoXingYuYun );
				}
			}
			else if( m is MagicActor_I_BingLingTi )
			{
				Vector3 p = m.position;
				if( isLeft == true ? m.isHitOnLeft : m.isHitOnLeft == false )
				{
					_seed.Add( m );
					_pos.Add( p );
					_type.Add( DurativeTargetType.BingLingTi );
				}
			}
			else if( m is MagicActor_I_BingXueXuanWo )
			{
				Vector3 p = m.position;
				if( isLeft == true ? m.isHitOnLeft : m.isHitOnLeft == false )
				{
					_seed.Add( m );
					_pos.Add( p );
					_type.Add( DurativeTargetType.BingXueXuanWo );
				}
			}
			else if( ( m is MagicActor_Wind_FloatingCrystal ) )
			{
				Vector3 p = m.position;
				if( isLeft == true ? m.isHitOnLeft : m.isHitOnLeft == false )
				{
					_seed.Add( m );
					_pos.Add( p );
					_type.Add( DurativeTargetType.FloatingCrystal );
				}
			}
			return false;
		} );
		
		// Out values are assigned before the empty check, so with no candidates the caller gets
		// null and FloatingCrystal along with false.
		target = null;
		type = DurativeTargetType.FloatingCrystal;
		if( _seed.Count == 0 )
		{
			return false;
		}
		Vector3 targetPos = pos;
		float targetDis = float.MaxValue;
		// Picks the nearest candidate by squared distance on x and y only. The strict comparison
		// keeps the first one collected on a tie. For example, candidates at squared distances 9
		// and 4 select the second.
		for( int i = 0; i < _seed.Count; ++i )
		{
			MagicActor magic =  _seed[i];
			Vector3 dis = _pos[i] - targetPos;
			dis.z = 0;
			float sqrDis = dis.sqrMagnitude;
			if( sqrDis < targetDis )
			{
				target = magic;
				type = _type[i];
				targetDis = sqrDis;
			}
		}
		return true;
	}
	
	public static void HitAurativeMagicActor( Bounds bounds )
	{
		// Matching actors are gathered during the scan and hit only after it has finished, so
		// HitTheMagicActor runs outside the DoAllHitable callback.
		List<MagicActor> _killActor = new List<MagicActor>();
		cacheRuntimeGame.magicCollection.DoAllHitable( delegate( MagicActor m ) {
			if( m is MagicActor_L_QiuXingLei )
			{
				if( m.HitTest( bounds.center, bounds.extents ) )
				{
					_killActor.Add( m );
				}
			}
			else if( m is MagicActor_L_XiaoXingYuYun )
			{
				if( m.HitTest( bounds.center, bounds.extents ) )
				{
					_killActor.Add( m );
				}
			}
			else if( m is MagicActor_I_BingLingTi )
			{
				if( m.HitTest( bounds.center, bounds.extents ) )
				{
					_killActor.Add( m );
				}
			}
			else if( m is MagicActor_I_BingXueXuanWo )
			{
				if( m.HitTest( bounds.center, bounds.extents ) )
				{
					_killActor.Add( m );
				}
			}
			else if( ( m is MagicActor_Wind_FloatingCrystal ) )
			{
				if( m.HitTest( bounds.center, bounds.extents ) )
				{
					_killActor.Add( m );
				}
			}
			return false;
		} );
		for( int i = 0; i < _killActor.Count; ++i )
		{
			// Each actor is hit with a null source and a damage of 100000, and the sound plays
			// only for actors whose HitTheMagicActor returns true.
			if( _killActor[i].HitTheMagicActor( null, 100000f ) )
			{
				GameAudioManager.PlaySound( "魔法被清除时" );
			}
		}
		_killActor.Clear();
		
	}
	
	public static bool TouchAurativeMagicActor( Bounds bounds )
	{
		bool _isTouch = false;
		// The overlap is tested first and the type second; the flag is set by the first
		// overlapping actor that is one of the five durative kinds.
		cacheRuntimeGame.magicCollection.DoAllHitable( delegate( MagicActor m ) {
			if( m.HitTest( bounds.center, bounds.extents ) )
			{
				if( m is MagicActor_L_QiuXingLei )
				{
					_isTouch = true;
					return true;
				}
				else if( m is MagicActor_L_XiaoXingYuYun )
				{
					_isTouch = true;
					return true;
				}
				else if( m is MagicActor_I_BingLingTi )
				{
					_isTouch = true;
					return true;
				}
				else if( m is MagicActor_I_BingXueXuanWo )
				{
					_isTouch = true;
					return true;
				}
				else if( ( m is MagicActor_Wind_FloatingCrystal ) )
				{
					_isTouch = true;
					return true;
				}
			}
			return false;
		} );
		return _isTouch;
	}

	/// <summary>
	/// 克隆UI对象
	/// </summary>
	public static UISprite CloneSprite( UISprite sprite )
	{
		// The clone gets the source's name, parent and local position, rotation and scale, so it
		// sits where the original sits, and the original name replaces the suffix that Unity's
		// Instantiate appends.
		GameObject go = UnityEngine.Object.Instantiate( sprite.gameObject ) as GameObject;
		go.name = sprite.name;
		go.transform.parent = sprite.cachedTransform.parent;
		go.transform.localPosition = sprite.cachedTransform.localPosition;
		go.transform.localEulerAngles = sprite.cachedTransform.localEulerAngles;
		go.transform.localScale = sprite.cachedTransform.localScale;
		return go.GetComponent<UISprite>();
	}

	public static bool Test( Bounds boundsA, Bounds BoundsB )
	{
		// 仅计算平面的可行性
		Vector3 minA = boundsA.min;
		// Rejects early on the min-versus-max comparisons, then on the reverse pair; edges that
		// only touch still count as overlapping.
		Vector3 maxB = BoundsB.max;
		if( minA.x > maxB.x )
		{
			return false;
		}
		if( minA.y > maxB.y )
		{
			return false;
		}
		Vector3 maxA = boundsA.max;
		Vector3 minB = BoundsB.min;
		if( maxA.x < minB.x )
		{
			return false;
		}
		if( maxA.y < minB.y )
		{
			return false;
		}

		return true;
	}

	public static bool Test( Bounds boundsA, Vector3 wpos )
	{
		// 仅计算平面的可行性
		Vector3 minA = boundsA.min;
		// Inclusive point-in-bounds test on x and y only.
		if( minA.x > wpos.x )
		{
			return false;
		}
		if( minA.y > wpos.y )
		{
			return false;
		}
		Vector3 maxA = boundsA.max;
		if( maxA.x < wpos.x )
		{
			return false;
		}
		if( maxA.y < wpos.y )
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// 判断wpos是否在圆内
	/// </summary>
	public static bool Test( Vector3 wpos, float radius, Bounds bounds )
	{
		Vector3 p0 = bounds.min;
		Vector3 p1 = bounds.max;
		float radius2 = radius * radius;
		// Horizontal half-chord of the circle at the bounds' bottom edge. Example: radius 5 and a
		// centre 3 above the edge give sqrt(25 - 9) = 4. If the circle does not reach that edge,
		// the method returns false.
		float chord2 = radius2 - ( p0.y - wpos.y ) * ( p0.y - wpos.y );
		if( chord2 < 0f )
		{
			return false;
		}
		float distance = Mathf.Sqrt( chord2 );
		
		// Only the left end of the chord is compared with the bounds' x range. With the earlier
		// example and a centre x of 10, the left end is 10 - 4 = 6, which lies inside a box
		// spanning 5 to 12, so the method returns true.
		float x = -distance + wpos.x;
		float x2 = distance + wpos.x;
		if( x < p0.x || x > p1.x )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// 找到一个塔Actor
	/// </summary>
	public static List<Tower> TestTowerActor( Vector3 wpos )
	{
		// Collects every tower whose HitTest accepts the point, and returns null instead of an
		// empty list when none match; TestActor relies on that null check.
		List<Tower> _output = new List<Tower>();
		cacheRuntimeGame.towerCollection.DoAllHitable( delegate(Tower tw) {
			if( tw.HitTest( wpos ) )
			{
				_output.Add( tw );
			}
			return false;
		} );
		if( _output.Count == 0 )
		{
			_output = null;
		}
		return _output;
	}

	/// <summary>
	/// 找到气球Actor
	/// </summary>
	public static List<Balloon> TestBalloonActor( Vector3 wpos )
	{
		// Same contract as the tower query: the list of matching balloons, or null when none
		// match.
		List<Balloon> _output = new List<Balloon>();
		cacheRuntimeGame.balloonCollection.DoAllHitable( delegate(Balloon b) {
			if( b.HitTest( wpos ) )
			{
				_output.Add( b );
			}
			return false;
		} );
		if( _output.Count == 0 )
		{
			_output = null;
		}
		return _output;
	}

	/// <summary>
	/// 找到一个塔Actor
	/// </summary>
	public static List<Tower> TestTowerActor( Bounds boundsA )
	{
		List<Tower> _output = new List<Tower>();
		// The bounds are split into centre and extents once, before the scan, and the callback
		// captures them.
		Vector3 _center = boundsA.center;
		Vector3 _extends = boundsA.extents;
		cacheRuntimeGame.towerCollection.DoAllHitable( delegate(Tower tw) {
			if( tw.HitTest( _center, _extends ) )
			{
				_output.Add( tw );
			}
			return false;
		} );
		if( _output.Count == 0 )
		{
			_output = null;
		}
		return _output;
	}

	/// <summary>
	/// 找到一个塔Actor
	/// </summary>
	public static List<Tower> TestTowerActor( Vector3 center, Vector3 extends )
	{
		List<Tower> _output = new List<Tower>();
		cacheRuntimeGame.towerCollection.DoAllHitable( delegate(Tower tw) {
			if( tw.HitTest( center, extends ) )
			{
				_output.Add( tw );
			}
			return false;
		} );
		if( _output.Count == 0 )
		{
			_output = null;
		}
		return _output;
	}

	/// <summary>
	/// 找到气球Actor
	/// </summary>
	public static List<Balloon> TestBalloonActor( Bounds boundsA )
	{
		List<Balloon> _output = new List<Balloon>();
		Vector3 _center = boundsA.center;
		Vector3 _extends = boundsA.extents;
		cacheRuntimeGame.balloonCollection.DoAllHitable( delegate(Balloon b) {
			if( b.HitTest( _center, _extends ) )
			{
				_output.Add( b );
			}
			return false;
		} );
		if( _output.Count == 0 )
		{
			_output = null;
		}
		return _output;
	}

	/// <summary>
	/// 找到气球Actor
	/// </summary>
	public static List<Balloon> TestBalloonActor( Vector3 center, Vector3 extends )
	{
		// Unlike the other tower and balloon overloads, this one returns an empty list rather than
		// null when nothing matches.
		List<Balloon> _output = new List<Balloon>();
		cacheRuntimeGame.balloonCollection.DoAllHitable( delegate(Balloon b) {
			if( b.HitTest( center, extends ) )
			{
				_output.Add( b );
			}
			return false;
		} );
		return _output;
	}
	
	public static List<Balloon> TestCitadel( Vector3 wpos )
	{
		// Balloon_Citadel instances are skipped before the hit test, so the result holds only
		// non-citadel balloons under the point. The list may be empty but is never null.
		List<Balloon> _output = new List<Balloon>();
		cacheRuntimeGame.balloonCollection.DoAllHitable( delegate(Balloon b) {
			if( b is Balloon_Citadel )
			{
				return false;
			}
			if( b.HitTest( wpos ) )
			{
				_output.Add( b );
			}
			return false;
		} );
		return _output;
	}

	/// <summary>
	/// 筛选出不是要塞的气球
	/// </summary>
	public static List<Balloon> TestCitadel( Vector3 center, Vector3 extends )
	{
		List<Balloon> _output = new List<Balloon>();
		cacheRuntimeGame.balloonCollection.DoAllHitable( delegate(Balloon b) {
			if( b is Balloon_Citadel )
			{
				return false;
			}
			if( b.HitTest( center, extends ) )
			{
				_output.Add( b );
			}
			return false;
		} );
		return _output;
	}

	/// <summary>
	/// 找到所有Actor
	/// </summary>
	public static List<Actor> TestActor( Bounds bounds )
	{
		// Towers are added first and balloons second. The returned list is never null, even when
		// both queries return null.
		List<Actor> o = new List<Actor>();
		
		List<Tower> ttow = TestTowerActor( bounds );
		if( ttow != null )
		{
			o.AddRange( ttow.ToArray() );
			ttow.Clear();
			ttow = null;
		}

		List<Balloon> bttow = TestBalloonActor( bounds );
		if( bttow != null )
		{
			o.AddRange( bttow.ToArray() );
			bttow.Clear();
			bttow = null;
		}
		return o;
	}

	/// <summary>
	/// 找到所有Actor
	/// </summary>
	public static List<Actor> TestActor( Vector3 center, Vector3 extends )
	{
		List<Actor> o = new List<Actor>();
		
		List<Tower> ttow = TestTowerActor( center, extends );
		if( ttow != null )
		{
			o.AddRange( ttow.ToArray() );
			ttow.Clear();
			ttow = null;
		}

		List<Balloon> bttow = TestBalloonActor( center, extends );
		if( bttow != null )
		{
			o.AddRange( bttow.ToArray() );
			bttow.Clear();
			bttow = null;
		}
		return o;
	}
	
	public static void DrawLine( UISprite sprite, Vector3 start, Vector3 end, float scaleFactor )
	{
		// Sets the rotation so that the sprite's local down direction points from start to end.
		// For example, with end straight to the right of start, Angle gives 0 - (-90) = 90
		// degrees.
		Vector3 s2e = end - start;
		float length = s2e.magnitude;
		float angle = Angle( s2e, Vector3.down );

		// 新架构下不允许直接操作位置而必须使用世界坐标, 因此我们必须要保存当前的z值
		Vector3 pos = sprite.cachedTransform.position;
		// Only x and y come from start; the sprite's existing world z is restored before the
		// position is written.
		float savedValue = pos.z;
		pos = start;
		pos.z = savedValue;
		sprite.cachedTransform.position = pos;
		// The sprite is stretched along its local y by the segment length times scaleFactor; the x
		// and z scales stay at 1.
		sprite.pixelScale = new Vector3( 1f, length * scaleFactor, 1f );
		sprite.cachedTransform.localEulerAngles = new Vector3( 0f, 0f, angle );
	}
	
	/// <summary>
	/// 检索出用于碰撞检测的对象
	/// </summary>
	public static Transform[] GetHitBounds( Transform transform )
	{
		// Scans direct children only, not grandchildren, keeping those tagged "HITBOUNDS"; with no
		// matches the result is an empty array.
		List<Transform> list = new List<Transform>();
		for( int i = 0; i < transform.childCount; ++i )
		{
			Transform child = transform.GetChild( i );
			if( child.tag == "HITBOUNDS" )
			{
				list.Add( child );
			}
		}
		Transform[] outp = list.ToArray();
		list.Clear();
		list = null;
		return outp;
	}
	
	public static Bounds CalGlobalBounds( Transform transform )
	{
		Bounds bounds = new Bounds();
		// The box is centred on the transform's world position and sized by its lossyScale, so a
		// hit child's scale acts as its collision size.
		bounds.center = transform.position;
		bounds.size = transform.lossyScale; // 仅能允许放平的图片做碰撞
		return bounds;
	}
	
	public static bool HitGlobalBounds( Transform[] transforms, Vector3 pos )
	{
		return HitGlobalBounds( transforms, pos, Vector3.zero );
	}
	
	public static bool HitGlobalBounds( Transform[] transforms, Vector3 pos, Vector3 extends )
	{
		// Returns true at the first child box that overlaps pos with its extents, using the centre
		// and half-size Test; an empty array gives false.
		for( int i = 0; i < transforms.Length; ++i )
		{
			Bounds bounds = CalGlobalBounds( transforms[i] );
			if( GameTools.Test( bounds.center, bounds.extents, pos, extends ) )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 让天使或恶魔转头至相应的指定位置
	/// </summary>
	/// <returns>返回True表示已经转到位,返回False表示仍在转动</returns>
	public static bool RotateTo( ref float angle, float lerp, Vector3 position, Vector3 target, Vector3 normal )
	{
		Vector3 select = target - position;
		select.z = 0f; // 忽略z轴效果
		float targetAngle = 0f;
		// When the target sits on the position after z is dropped, the target angle is the current
		// angle, so the angle stays put and the call reports done.
		if( select == Vector3.zero )
		{
			targetAngle = angle;
		}
		else
		{
			targetAngle = Angle( select, normal );
		}
		// The blend factor is lerp times the frame time, and Mathf.Lerp clamps it at 1. The turn
		// counts as finished once it is within 3 degrees of the target.
		angle = Mathf.Lerp( angle, targetAngle, lerp * Timer.deltaTime );
		if( Mathf.Abs( targetAngle - angle ) < 3f )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 命中塔的所有道刺
	/// </summary>
	public static void HitStickTower( object source, float damage, Tower tower )
	{
		// Each stick is hit only when its reference converts to true, so a tower can have neither,
		// one or both sticks hit.
		if( ( bool )( tower.topStick ) )
		{
			tower.topStick.StickHit( source, damage, tower );
		}
		if( ( bool )( tower.bottomStick ) )
		{
			tower.bottomStick.StickHit( source, damage, tower );
		}
	}
	
	
	/// <summary>
	/// 添加特效到相应的界面图层中
	/// </summary>
	public static void AddToPanelByActorType( bool isTower, Transform target )
	{
		// The isTower flag picks the panel name the widget is added to.
		if( isTower )
		{
			UIPanelManager.AddWidgetToPanel( "TowerEffect", target );
		}
		else
		{
			UIPanelManager.AddWidgetToPanel( "TowerRocket", target );
		}
	}
	
	/// <summary>
	/// 递归塔队列实现
	/// </summary>
	public static Tower TestTowerQueue( Tower tower, TestTowerDelegate testFunc )
	{
		// Tests this tower first, then follows top recursively and returns the first tower that
		// passes, or null when the chain ends; the recursion depth equals the number of towers
		// visited.
		if( testFunc( tower ) )
		{
			return tower;
		}

		if( ( bool )( tower.top ) )
		{
			return TestTowerQueue( tower.top, testFunc );
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// 获得sprite的bounds数据
	/// </summary>
	public static Bounds GetSpriteBounds( UISprite sprite )
	{
		Vector3 c = Vector3.zero;
		Vector3 s = sprite.relativeSize;
		Vector2 pivotOffset = sprite.pivotOffset;
		Vector4 padding = sprite.relativePadding;
		
		// Builds the local rectangle from the pivot offset, size and padding, with y decreasing
		// downward. For example, pivotOffset (-0.5, 0.5), size (100, 50) and zero padding give x0
		// -50, y0 25, x1 50 and y1 -25, so the centre is (0,0) and the half size is (50,-25).
		float x0 = pivotOffset.x * s.x - padding.x;
		float y0 = pivotOffset.y * s.y + padding.y;
		
		float x1 = x0 + 1f * s.x + padding.x + padding.z;
		float y1 = y0 - 1f * s.y - padding.y - padding.w;
		
		c.x = ( x0 + x1 ) * 0.5f;
		c.y = ( y0 + y1 ) * 0.5f;
		s.x = ( x1 - x0 );
		s.y = ( y1 - y0 );
		s *= 0.5f;
		
		// 按照UIWidget前半段实现, 将2d的localToWorld转换成3d的
		Matrix4x4 mat = sprite.cachedTransform.localToWorldMatrix;
		// The four corners are taken as centre plus or minus the half size; a negative half y
		// still yields the same four points.
		Vector3 v0 = new Vector3( c.x - s.x, c.y + s.y, 0f );
		Vector3 v1 = new Vector3( c.x + s.x, c.y + s.y, 0f );
		Vector3 v2 = new Vector3( c.x - s.x, c.y - s.y, 0f );
		Vector3 v3 = new Vector3( c.x + s.x, c.y - s.y, 0f );
		
		v0 = mat.MultiplyPoint( v0 );
		v1 = mat.MultiplyPoint( v1 );
		v2 = mat.MultiplyPoint( v2 );
		v3 = mat.MultiplyPoint( v3 );
		
		// Taking min and max over the transformed corners yields an axis-aligned box that covers
		// the sprite even when it is rotated. The result has z centre 0 and zero depth.
		float max_x = Mathf.Max( new float[]{ v0.x, v1.x, v2.x, v3.x } );
		float min_x = Mathf.Min( new float[]{ v0.x, v1.x, v2.x, v3.x } );
		float max_y = Mathf.Max( new float[]{ v0.y, v1.y, v2.y, v3.y } );
		float min_y = Mathf.Min( new float[]{ v0.y, v1.y, v2.y, v3.y } );
		
		float z = max_x - sprite.cachedTransform.position.x;
		Bounds out_bounds = new Bounds( new Vector3( ( max_x + min_x ) * 0.5f, ( max_y + min_y ) * 0.5f, 0f ), new Vector3( max_x - min_x, max_y - min_y, 0f ) );
		return out_bounds;
	}
	
	/// <summary>
	/// 获得渐变淡入淡出的值
	/// </summary>
	public static float GetFadeValue( float progress, float fadeLength = 0.2f )
	{
		// progress is expected in the range 0 to 1. It eases in over the first fadeLength, holds
		// at 1, then eases out over the last fadeLength. For example, with fadeLength 0.2 and
		// progress 0.9, newFadeLength is 0.8 and the ease-out parameter is 0.1 / 0.2 = 0.5.
		if( progress < fadeLength )
		{
			//从0到1再到0
			return Com.Motion.LeapLibrary.Ease.InQuart( 0f, 1f, progress / fadeLength );
		}
		else if( progress > ( 1f - fadeLength ) )
		{
			//从0到1再到0
			float newFadeLength = 1f - fadeLength;
			return Com.Motion.LeapLibrary.Ease.OutQuart( 1f, 0f, ( progress - newFadeLength ) / fadeLength );
		}
		else
		{
			return 1f;
		}
	}
	
	public static string GetTimeString( float time )
	{
		// Rounds to whole seconds before splitting. For example, 125.6 rounds to 126, which gives
		// 2 minutes and 6 seconds, printed as "02:06". Minutes above 99 print with more digits.
		int minutes = Mathf.FloorToInt( Mathf.RoundToInt( time ) / 60f );
		int seconds = Mathf.RoundToInt( time ) - minutes * 60;
		return string.Format( "{0:00}:{1:00}", minutes, seconds );
	}
	
	/// <summary>
	/// 生成阳光素材
	/// </summary>
	public static void CreateSunShine()
	{
		SunShineController controller = PoolKit.ResPool( SUN_SHINE ).SpawnMono<SunShineController>();
		// The completion callback clears isSunShineDraging whatever value touchSkyTown has.
		controller.Play( delegate( bool touchSkyTown ) {
			cacheRuntimeGame.isSunShineDraging = false;
		} );
	}
	
	/// <summary>
	/// 生成塔爆炸素材
	/// </summary>
	public static void CreateTowerBomb( Vector3 wpos )
	{
		PoolKit.ResPool( TOWER_BOMB ).SpawnMono<TowerBombHelper>().Bomb( wpos );
	}

	public static TimeCountController CreateTimeCountor()
	{
		return PoolKit.ResPool( TOWER_TIME_COUNTOR ).SpawnMono<TimeCountController>();
	}

	/// <summary>
	/// 生成魔法球素材
	/// </summary>
	public static void CreateMagicOrbUnit( MagicActor magic, Vector3 wpos )
	{
		MagicOrbUnit unit = PoolKit.ResPool( MAGIC_ORB_UNIT ).SpawnMono<MagicOrbUnit>();
		// The orb speed is looked up in DataLibrary on every spawn, so changes to that parameter
		// apply to the next orb created.
		float speed = DataLibrary.IN.FindParam( "楼层.要塞楼层.Lv2-魔法球速度" ).floatValue;
		unit.Enter( magic, speed, wpos );
	}
	
	public static void CreateTowerFog( Vector3 pivot, Vector3[] spawnPivot, Color color )
	{
		SmokeFogActor actor = PoolKit.ResPool( TOWER_FOG ).SpawnMono<SmokeFogActor>();
		actor.Play( pivot, spawnPivot, color );
	}
	
	
	public static UISprite CreateSlowDownSprite( Transform parent )
	{
		// The spawned sprite is activated, reparented and made pixel perfect, then hidden with
		// enabled set to false and alpha set to 0. Callers must show it themselves and hand it
		// back through ReturnSlowDownSprite.
		UISprite sprite = PoolKit.ResPool( SLOW_DOWN_SYMBOL ).SpawnMono<UISprite>();
		sprite.gameObject.SetActive( true );
		sprite.transform.parent = parent;
		sprite.MakePixelPerfect();
		sprite.enabled = false;
		sprite.alpha = 0f;
		return sprite;
	}
	
	/// <summary>
	/// 回收slowDownSprite
	/// </summary>
	public static void ReturnSlowDownSprite( UISprite slowDownSprite )
	{
		// Returns the sprite's GameObject to the same SLOW_DOWN_SYMBOL pool that
		// CreateSlowDownSprite spawns from.
		PoolKit.ResPool( SLOW_DOWN_SYMBOL ).Return( slowDownSprite.gameObject );		
	}
}
