/*
 * A navigation sign that stores, for each of 8 point-of-interest types and for each platform id,
 * the shortest known distance and a goal position. The goal is either the target itself or a
 * neighbouring sign to walk to next. buildSignLOSLinks links signs that can see each other,
 * meaning a layer-21 linecast between them hits nothing. New or shorter routes spread outward
 * through those links, one sign relaxing the next. Purging clears every entry that routed through
 * a removed target and rebuilds it from the neighbours, with optional per-sign penalties added to
 * each hop.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Sign {
	public const int SIGN_LAYER_MASK = 1<<21;
	private int _id;
	public Vector3 _position;
	public float[] _poiDistances;
	public Vector3[] _poiGoals;
	public float[] _platformDistances;
	public Vector3[] _platformGoals;
	private float[] _penalties;
	private LinkedList<Sign> _otherSigns;
	
	/// <summary>
	/// This vector pairs with a distance of PositiveInfinity to mean that no goal is known.
	/// </summary>
	public static readonly Vector3 INFINITY_VECTOR = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
	
	public Sign(int id, Vector3 position, int platformCount){
		_id = id;
		_position = position;
		_otherSigns = new LinkedList<Sign>();
		// The slots are indexed by the cast PointOfInterestType; every accessor ignores types that
		// cast outside 0..7.
		_poiDistances = new float[8];
		_poiGoals = new Vector3[8];
		for(int i = 0; i < 8; i++){
			_poiDistances[i] = float.PositiveInfinity;
			_poiGoals[i] = INFINITY_VECTOR;
		}
		_platformDistances = new float[platformCount];
		_platformGoals = new Vector3[platformCount];
		for(int i = 0; i < platformCount; i++){
			_platformDistances[i] = float.PositiveInfinity;
			_platformGoals[i] = INFINITY_VECTOR;
		}
	}
	
	public int id {
		get { return _id; }
	}
	
	public Vector3 position {
		get { return _position; }
	}
	
	public void updatePointOfInterest(PointOfInterest point){
		Vector3 pointPos = point.getPosition();
		int index = (int)point.getType();
		// A direct route needs clear line of sight, and its cost is the straight-line distance.
		if(index >= 0 && index < _poiDistances.Length && !Physics.Linecast(position, pointPos, SIGN_LAYER_MASK)){
			float dist = (pointPos - position).magnitude;
			if(dist < _poiDistances[index]){
				_poiDistances[index] = dist;
				_poiGoals[index] = pointPos;
				foreach(Sign sign in _otherSigns){
					sign.updateDistance(point.getType(), this);
				}
			}
		}
	}
	
	public void purgePointOfInterst(PointOfInterestType type, Vector3 oldPosition){
		int index = (int)type;
		// Nothing is cleared if the stored goal is a different, closer point, so purging a farther
		// point leaves that entry as it is.
		if(index >= 0 && index < _poiDistances.Length && _poiGoals[index] == oldPosition){
			_poiDistances[index] = float.PositiveInfinity;
			_poiGoals[index] = INFINITY_VECTOR;
			foreach(Sign sign in _otherSigns){
				sign.purgeDistance(type, this);
			}
		}
	}
	
	public void updatePlatforms(Scheduler scheduler){
		bool changed = false;
		Platform[] platforms = scheduler.getAllPlatforms();
		foreach(Platform platform in platforms){
			Platform updated = null;
			foreach(Vector3 door in platform.getDoorLocations()){
				if(!Physics.Linecast(position, door, SIGN_LAYER_MASK)){
					float dist = (door - position).magnitude;
					// platform.id indexes the arrays directly, so ids must lie between 0 and
					// platformCount-1.
					if(dist < _platformDistances[platform.id]){
						_platformDistances[platform.id] = dist;
						_platformGoals[platform.id] = door;
						updated = platform;
						changed = true;
					}
				}
			}
			// Neighbours are told once per platform, after all of its doors are checked, and
			// changed is reset so the next platform starts fresh.
			if(changed && updated != null){
				foreach(Sign sign in _otherSigns){
					sign.updatePlatformDistance(updated, this);
				}
				changed = false;
			}
		}
	}
	
	public float getDistance(PointOfInterestType type){
		int index = (int)type;
		if(index >= 0 && index < _poiDistances.Length){
			return _poiDistances[index];
		}
		return float.PositiveInfinity;
	}
	
	public Vector3 getGoal(PointOfInterestType type){
		int index = (int)type;
		if(index >= 0 && index < _poiDistances.Length){
			return _poiGoals[index];
		}
		return INFINITY_VECTOR;
	}
	
	public float getDistance(Platform platform){
		if(platform != null && _platformDistances != null && platform.id >= 0 && platform.id < _platformDistances.Length){
			return _platformDistances[platform.id];
		}
		return float.PositiveInfinity;
	}
	
	public Vector3 getGoal(Platform platform){
		if(platform != null && _platformGoals != null && platform.id >= 0 && platform.id < _platformGoals.Length){
			return _platformGoals[platform.id];
		}
		return INFINITY_VECTOR;
	}
	
	/// <summary>
	/// The array is sized on the first call only. For example, addPenalty(2, 5, 4) gives [0,0,5,0],
	/// and later totalSigns values are ignored.
	/// </summary>
	public void addPenalty(int otherSignId, float penalty, int totalSigns){
		if(_penalties == null){
			_penalties = new float[totalSigns];
			for(int i = 0; i < totalSigns; i++){
				_penalties[i] = 0f;
			}
		}
		if(otherSignId >= 0 && otherSignId < _penalties.Length){
			_penalties[otherSignId] += penalty;
		}
	}
	
	private void updateDistance(PointOfInterestType type, Sign other){
		int index = (int)type;
		if(index >= 0 && index < _poiDistances.Length){
			// The cost through a neighbour is its distance plus the hop plus any penalty. For
			// example, 10 + 3 + 2 = 15, which is kept only if it is below the current value.
			float dist = other.getDistance(type) + (position - other.position).magnitude;
			if(_penalties != null && other.id >= 0 && other.id < _penalties.Length){
				dist += _penalties[other.id];
			}
			if(dist < _poiDistances[index]){
				_poiDistances[index] = dist;
				// The goal becomes the neighbour's position, so following goals walks from sign to
				// sign.
				_poiGoals[index] = other.position;
				foreach(Sign sign in _otherSigns){
					// The sender is skipped, and only strict improvements spread further, which
					// makes the recursion end.
					if(sign != other){
						sign.updateDistance(type, this);
					}
				}
			}
		}
	}
	
	private void purgeDistance(PointOfInterestType type, Sign other){
		int index = (int)type;
		if(index >= 0 && index < _poiDistances.Length){
			// Only entries routed through the purged neighbour are touched.
			if(other.position.Equals(_poiGoals[index])){
				_poiDistances[index] = float.PositiveInfinity;
				_poiGoals[index] = INFINITY_VECTOR;
				// Entries further along are cleared first, and then this sign rebuilds from
				// whichever neighbours still hold a finite route.
				foreach(Sign sign in _otherSigns){
					if(sign != other){
						sign.purgeDistance(type, this);
					}
				}
				bool found = false;
				foreach(Sign sign in _otherSigns){
					float dist = sign.getDistance(type) + (position - sign.position).magnitude;
					if(_penalties != null && sign.id >= 0 && sign.id < _penalties.Length){
						dist += _penalties[sign.id];
					}
					if(dist < _poiDistances[index]){
						_poiDistances[index] = dist;
						_poiGoals[index] = sign.position;
						found = true;
					}
				}
				// A recovered route is sent to every neighbour, including the one that started the
				// purge.
				if(found){
					foreach(Sign sign in _otherSigns){
						sign.updateDistance(type, this);
					}
				}
			}
		}
	}
	
	private void updatePlatformDistance(Platform platform, Sign other){
		if(_platformDistances != null && platform.id >= 0 && platform.id < _platformDistances.Length){
			float dist = other.getDistance(platform) + (position - other.position).magnitude;
			if(_penalties != null && other.id >= 0 && other.id < _penalties.Length){
				dist += _penalties[other.id];
			}
			if(dist < _platformDistances[platform.id]){
				_platformDistances[platform.id] = dist;
				_platformGoals[platform.id] = other.position;
				foreach(Sign sign in _otherSigns){
					if(sign != other){
						sign.updatePlatformDistance(platform, this);
					}
				}
			}
		}
	}
	
	public static void buildSignLOSLinks(PointOfInterestManager signManager){
		Sign[] signs = signManager.getSigns();
		for(int i = 0; i < signs.Length; i++){
			Sign current = signs[i];
			// Because j < i, each pair is tested once and then linked in both directions.
			for(int j = 0; j < i; j++){
				Sign previous = signs[j];
				if(!Physics.Linecast(current.position, previous.position, SIGN_LAYER_MASK)){
					current._otherSigns.AddFirst(previous);
					previous._otherSigns.AddFirst(current);
				}
			}
		}
	}
}
