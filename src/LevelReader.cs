/*
 * Builds the game's level data at startup from XML text assets: numbered level packs, one puzzle
 * pack and one secret pack become World entries in _Worlds, and the endless pack becomes a flat
 * list of waves. ReadXmls loads each asset into one shared XmlDocument and hands its wave elements
 * to FillWorld, which parses them under the invariant culture. FillWorld turns each wave into a
 * flat list of Obstacle entries: single obstacle elements map one to one, while cluster, line and
 * circle elements are expanded geometrically into many obstacles that share one MoveInfo. Other
 * scripts reach the loaded data through the static _Reference or GetReference.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;
using UnityEngine;

/// <summary>
/// Movement read from the level file; the obstacles of one cluster, line or circle share it.
/// </summary>
public class MoveInfo
{
	public float rotationSpeed;
	public Vector2 rotationPivot;
	public float moveSpeed;
	public Vector2 moveDistance;
	public Vector2 moveOffset;
}

/// <summary>
/// One obstacle to spawn. A hit point count or size of 0 and a colour with alpha 0 mean "keep the prefab's".
/// </summary>
public class Obstacle
{
	public GameObject obstacle;
	public Vector2 position;
	public float rotation;
	public float hitPoints;
	public float size;
	public Color color;
	/// <summary>
	/// Each standalone obstacle gets its own instance here, but FillWorld replaces it with the
	/// shape's MoveInfo for obstacles made from a cluster, line or circle, so those all point at
	/// one shared object and a change through one of them is seen by all.
	/// </summary>
	public MoveInfo moveInfo = new MoveInfo();
	public float avoidSpeed;
	/// <summary>
	/// Set to true only for obstacles built from a circle that has a chain_starter; every other
	/// path leaves it false.
	/// </summary>
	public bool chainDestroy;
}

/// <summary>
/// Layout text is read with a case-sensitive Enum.Parse, so the level file must spell these names
/// exactly; any other text throws an ArgumentException.
/// </summary>
public enum ClusterLayout { square, hexagonal }

/// <summary>
/// Rectangular block from startPosition to endPosition, filled by FillWorld in rows; each
/// coordinate of endPosition must be at least that of startPosition or no obstacles are produced.
/// </summary>
public class Cluster
{
	public int obstacleType;
	public Vector2 startPosition;
	public Vector2 endPosition;
	public ClusterLayout layout;
	public float spacing;
	public float rotation;
	public float hitPoints;
	public float size;
	public Color color;
	public MoveInfo moveInfo = new MoveInfo();
	public float avoidSpeed;
}

/// <summary>
/// Straight run of obstacles from startPosition toward endPosition, placed spacing apart and
/// centred on the segment by FillWorld.
/// </summary>
public class Line
{
	public int obstacleType;
	public Vector2 startPosition;
	public Vector2 endPosition;
	public float spacing;
	public float rotation;
	public float hitPoints;
	public float size;
	public Color color;
	public MoveInfo moveInfo = new MoveInfo();
	public float avoidSpeed;
}

/// <summary>
/// Arc of obstacles around center; degreesCovered, spacing and the two rotations are in degrees,
/// and chainStarter stays -1 unless the level file gives a prefab index for the middle element.
/// </summary>
public class Circle
{
	public int obstacleType;
	public Vector2 center;
	public float degreesCovered;
	public float radius;
	public float rotationOfCircle;
	public float spacing;
	public float rotationElement;
	public float hitPoints;
	public float size;
	public Color color;
	public int chainStarter;
	public MoveInfo moveInfo = new MoveInfo();
	public float avoidSpeed;
}

/// <summary>
/// time comes from an attribute parsed with int.Parse, so it only ever holds whole numbers even
/// though it is a float.
/// </summary>
public class Wave
{
	public List<Obstacle> obstacles;
	public float time;
}

public class World
{
	public List<Wave> waves; // waves in this world
	public string name; // pack name to be displayed
}

public class LevelReader : MonoBehaviour {
	/// <summary>
	/// Indexed directly by the type and chain_starter numbers in the level files; an index outside
	/// the array throws while the level is parsed.
	/// </summary>
	public GameObject[] _ObstaclePrefabs;	// all possible obstacles on screen
	/// <summary>
	/// Filled in load order: LevelPack0, LevelPack1 and so on, then the puzzle world, then the
	/// secret cow world.
	/// </summary>
	public List<World> _Worlds = new List<World>();	// list of all the waves in this xml file
	public List<Wave> _EndlessWaves =  new List<Wave>();	//contains all wave info for the endless waves
	/// <summary>
	/// Positions of the cow and puzzle worlds inside _Worlds, set by ReadXmls; with three numbered
	/// packs the puzzle world is at 3 and the cow world at 4.
	/// </summary>
	public static int _CowWorldIndex;
	public static int _PuzzleWorldIndex;
	
	/// <summary>
	/// One document reused for every pack; each LoadXml replaces its content, so _XMLNodes only
	/// describes the pack loaded last.
	/// </summary>
	public XmlDocument _WavesDoc = new XmlDocument();
	public XmlNodeList _XMLNodes;
	public static LevelReader _Reference;

	
	/// <summary>
	/// The first LevelReader to wake becomes _Reference; later ones remove this component.
	/// </summary>
	void Awake() {
		// singleton
		if(_Reference == null) {
			_Reference = this;
		}
		else {
			Destroy(this);
		}
		
		ReadXmls();
	}
	
	/// <summary>
	/// Falls back to a scene search for callers that run before any Awake has set the reference;
	/// returns null if the scene has no LevelReader.
	/// </summary>
	public static LevelReader GetReference()
	{
		if(_Reference == null) {
			_Reference = (LevelReader)FindObjectOfType(typeof(LevelReader));
		}
		
		return _Reference;
	}

	/// <summary>
	/// Runs only while _Worlds is empty, so a second call on the same instance reloads nothing.
	/// </summary>
	public void ReadXmls()
	{		
		if(_Worlds.Count < 1)
		{
			// With no resolver, the parser fetches no external DTDs or entities that a pack might
			// reference.
			_WavesDoc.XmlResolver = null;
			int worldIndex = 0;
			TextAsset pack = Resources.Load<TextAsset>("LevelPack0");
			// Resources.Load returns null at the first missing index, so numbered packs must be
			// contiguous from 0; a gap hides every pack after it.
			while(pack != null)
			{
				_WavesDoc.LoadXml(pack.text);
				_XMLNodes = _WavesDoc.GetElementsByTagName("wave");
				World world = new World();
				world.waves = new List<Wave>();
				// The root element must carry a name attribute; without it GetNamedItem returns
				// null and reading InnerText throws.
				world.name = _WavesDoc.DocumentElement.Attributes.GetNamedItem("name").InnerText;
				_Worlds.Add(world);
				// The wave list must be filled before the next LoadXml, because _XMLNodes is read
				// from the shared document.
				FillWorld(_Worlds[worldIndex].waves, _XMLNodes);
				worldIndex++;
				pack = Resources.Load<TextAsset>("LevelPack" + worldIndex);
			}
			
			// get the only puzzle level
			pack = Resources.Load<TextAsset>("LevelsPuzzle");
			// This asset and the two after it are required: if one is missing, pack is null and
			// reading its text throws.
			_WavesDoc.LoadXml(pack.text);
			_XMLNodes = _WavesDoc.GetElementsByTagName("wave");
			World puzzleWorld = new World();
			puzzleWorld.waves = new List<Wave>();
			puzzleWorld.name = "PUZZLE LEVEL PACK";
			_Worlds.Add(puzzleWorld);
			FillWorld(_Worlds[_Worlds.Count - 1].waves, _XMLNodes);	
			// Recorded right after the Add so the index points at this world however many numbered
			// packs were found.
			_PuzzleWorldIndex = _Worlds.Count - 1;
			
			// the secret cow levels
			pack = Resources.Load<TextAsset>("SecretCowLevels");
			_WavesDoc.LoadXml(pack.text);
			_XMLNodes = _WavesDoc.GetElementsByTagName("wave");
			World cowWorld = new World();
			cowWorld.waves = new List<Wave>();
			cowWorld.name = "SECRET COW LEVEL";
			_Worlds.Add(cowWorld);
			FillWorld(_Worlds[_Worlds.Count - 1].waves, _XMLNodes);	
			_CowWorldIndex = _Worlds.Count - 1;
			
			// and all the endless levels
			pack = Resources.Load<TextAsset>("LevelsEndless");
			_WavesDoc.LoadXml(pack.text);
			_XMLNodes = _WavesDoc.GetElementsByTagName("wave");
			// Endless waves are not wrapped in a World; they go straight into _EndlessWaves.
			FillWorld(_EndlessWaves, _XMLNodes);
		}
	}

	/// <summary>
	/// Appends one Wave per wave element to waveList, in document order. Inside a wave only
	/// obstacle, cluster, line and circle children are handled and anything else is skipped; shapes
	/// are expanded on the spot, so a wave's list keeps the order the elements appear in.
	/// Unrecognised property children are ignored, and a repeated property keeps the last value
	/// read.
	/// </summary>
	void FillWorld(List<Wave> waveList, XmlNodeList _XMLNodes)
	{
		// The level files write numbers with a decimal point whatever the device's language.
		CultureInfo deviceCulture = Thread.CurrentThread.CurrentCulture;
		// Every float.Parse, int.Parse and GetColor call below depends on this until the culture
		// is restored at the end.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		foreach(XmlNode xmlWave in _XMLNodes)
		{
			Wave wave = new Wave();
			wave.obstacles = new List<Obstacle>();
			// A time written with a fraction, such as 1.5, fails int.Parse and throws
			// FormatException.
			wave.time = int.Parse(xmlWave.Attributes.GetNamedItem("time").InnerText);
			
			foreach(XmlNode xmlElement in xmlWave.ChildNodes)
			{
				if(xmlElement.Name == "obstacle")
				{
					Obstacle obstacle = new Obstacle();
					// The type attribute is required and selects the prefab by index into
					// _ObstaclePrefabs.
					obstacle.obstacle = _ObstaclePrefabs[int.Parse(xmlElement.Attributes.GetNamedItem("type").InnerText)];
					foreach(XmlNode xmlAttriute in xmlElement.ChildNodes)
					{
						if(xmlAttriute.Name == "pos")
						{
							// Two-value fields are written "x,y", for example "1.5,-2".
							obstacle.position = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "hp")
						{
							obstacle.hitPoints = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "size")
						{
							obstacle.size = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "color")
						{
							obstacle.color = GetColor(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation")
						{
							obstacle.rotation = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation_speed")
						{
							obstacle.moveInfo.rotationSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "pivot")
						{
							obstacle.moveInfo.rotationPivot = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "move_speed")
						{
							obstacle.moveInfo.moveSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "move_x")
						{
							// move_x and move_y each set one axis of moveDistance, while move sets
							// both; when several appear, later ones overwrite earlier values.
							obstacle.moveInfo.moveDistance.x = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "move_y")
						{
							obstacle.moveInfo.moveDistance.y = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "move")
						{
							obstacle.moveInfo.moveDistance = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "offset")
						{
							obstacle.moveInfo.moveOffset = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "avoid_speed")
						{
							obstacle.avoidSpeed = float.Parse(xmlAttriute.InnerText);
						}
					}
					wave.obstacles.Add(obstacle);
				}
				else if(xmlElement.Name == "cluster")
				{
					// Cluster, line and circle properties only fill a template; the obstacles are
					// generated after all children are read, so the order of different properties
					// inside the element does not matter.
					Cluster cluster = new Cluster();
					cluster.obstacleType = int.Parse(xmlElement.Attributes.GetNamedItem("type").InnerText);
					foreach(XmlNode xmlAttriute in xmlElement.ChildNodes)
					{
						if(xmlAttriute.Name == "begin")
						{
							cluster.startPosition = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "end")
						{
							cluster.endPosition = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "layout")
						{
							cluster.layout = (ClusterLayout)System.Enum.Parse(typeof(ClusterLayout), xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "spacing")
						{
							cluster.spacing = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation")
						{
							cluster.rotation = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "hp")
						{
							cluster.hitPoints = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "size")
						{
							cluster.size = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "color")
						{
							cluster.color = GetColor(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation_speed")
						{
							cluster.moveInfo.rotationSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "pivot")
						{
							cluster.moveInfo.rotationPivot = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "move_speed")
						{
							cluster.moveInfo.moveSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "move")
						{
							cluster.moveInfo.moveDistance = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "offset")
						{
							cluster.moveInfo.moveOffset = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "avoid_speed")
						{
							cluster.avoidSpeed = float.Parse(xmlAttriute.InnerText);
						}
					}
					
					// In hexagonal layout rows sit half a spacing apart vertically and obstacles
					// 1.732 spacings apart horizontally, with every other row shifted back by
					// 0.866 spacings, so each obstacle is one spacing from its diagonal
					// neighbours.
					bool hex = cluster.layout == ClusterLayout.hexagonal;
					
					// The start moves one spacing right before the offsets are computed, so the
					// shifted rows, which step back 0.866 spacings, still begin at or after the
					// original start.
					if(hex)
					{ cluster.startPosition.x += cluster.spacing; }
					
					// Half of the leftover that does not fit a whole step is added at the start,
					// which centres the grid. Square example: start (0,0), end (3,2), spacing 2
					// gives xOffset 0.5 and yOffset 0, so obstacles land at x 0.5 and 2.5 on rows
					// y 0 and 2, four in all.
					float xOffset = (cluster.endPosition.x - cluster.startPosition.x) % cluster.spacing / 2;
					float yOffset = (cluster.endPosition.y - cluster.startPosition.y) % cluster.spacing / 2;
					
					float xPos = cluster.startPosition.x + xOffset;
					float yPos = cluster.startPosition.y + yOffset;
					bool second = false;
					
					
					// Rows run bottom to top while yPos has not passed endPosition.y; both loops
					// include a point lying exactly on the end.
					while(yPos <= cluster.endPosition.y)
					{
						while(xPos <= cluster.endPosition.x)
						{
							Obstacle obstacle = new Obstacle();
							
							obstacle.position.x = xPos;
							obstacle.position.y = yPos;
							
							obstacle.rotation = cluster.rotation;
							obstacle.obstacle = _ObstaclePrefabs[cluster.obstacleType];
							obstacle.hitPoints = cluster.hitPoints;
							obstacle.size = cluster.size;
							obstacle.color = cluster.color;
							obstacle.moveInfo = cluster.moveInfo;
							obstacle.avoidSpeed = cluster.avoidSpeed;
							
							// Hex example: start (0,0), end (6,2), spacing 2 shifts the start to x
							// 2 and gives offsets 0; rows at y 0, 1 and 2 get x 2 and 5.464, then
							// 0.268 and 3.732, then 2 and 5.464, six obstacles in all.
							xPos += cluster.spacing * (hex ? 1.732f : 1);
							wave.obstacles.Add(obstacle);
						}
						
						// second flips after each row, so the odd rows, counting from zero, get
						// the 0.866 shift.
						second = !second;
						
						xPos = cluster.startPosition.x + xOffset + ((hex && second) ? (cluster.spacing * -0.866f) : 0);
						yPos += cluster.spacing * (hex ? 0.5f : 1);
					}
				}
				else if(xmlElement.Name == "line")
				{
					Line line = new Line();
					line.obstacleType = int.Parse(xmlElement.Attributes.GetNamedItem("type").InnerText);
					foreach(XmlNode xmlAttriute in xmlElement.ChildNodes)
					{
						if(xmlAttriute.Name == "begin")
						{
							line.startPosition = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "end")
						{
							line.endPosition = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "spacing")
						{
							line.spacing = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation")
						{
							line.rotation = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "hp")
						{
							line.hitPoints = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "size")
						{
							line.size = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "color")
						{
							line.color = GetColor(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation_speed")
						{
							line.moveInfo.rotationSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "pivot")
						{
							line.moveInfo.rotationPivot = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "move_speed")
						{
							line.moveInfo.moveSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "move")
						{
							line.moveInfo.moveDistance = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "offset")
						{
							line.moveInfo.moveOffset = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "avoid_speed")
						{
							line.avoidSpeed = float.Parse(xmlAttriute.InnerText);
						}
					}
					
					// Obstacles are placed spacing apart along the segment, with half the leftover
					// length before the first one so the run is centred.
					Vector2 distance = line.endPosition - line.startPosition;
					// Example: start (0,0), end (4,0), spacing 1.5 gives length 4, leftover 1 and
					// offset 0.5, so obstacles sit at x 0.5, 2 and 3.5; the next step, 5, has
					// passed the end and stops the loop.
					float spaceOffset = (distance.magnitude % line.spacing) / 2;
					// Vector2.Angle gives an unsigned 0 to 180 degrees, so the sign is restored
					// below when the end lies lower than the start; the angle is then used in
					// radians.
					float angle = Vector2.Angle(Vector2.right, line.endPosition - line.startPosition) * Mathf.Deg2Rad;
					
					if(line.startPosition.y > line.endPosition.y)
						angle = -angle;
					
					float xPos = line.startPosition.x + (spaceOffset * Mathf.Cos(angle));
					float yPos = line.startPosition.y + (spaceOffset * Mathf.Sin(angle));
					Vector2 direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * line.spacing;
					
					// Because && binds tighter than ||, this reads as: continue while x has not
					// reached the end along a moving x direction, or y has not reached it along a
					// moving y direction. A component of exactly zero drops that axis from the
					// test, and the strict comparisons mean no obstacle is placed exactly on the
					// end point.
					while(((xPos < line.endPosition.x && direction.x > 0) || (xPos > line.endPosition.x && !(direction.x > 0))) && direction.x != 0
							|| ((yPos < line.endPosition.y && direction.y > 0) || (yPos > line.endPosition.y && !(direction.y > 0))) && direction.y != 0)
					{		
						Obstacle obstacle = new Obstacle();
						
						obstacle.position.x = xPos;
						obstacle.position.y = yPos;
						
						// The rotation from the file is added to the line's own angle in degrees,
						// so it is relative to the line direction.
						obstacle.rotation = line.rotation + (angle * Mathf.Rad2Deg);
						obstacle.obstacle = _ObstaclePrefabs[line.obstacleType];
						obstacle.hitPoints = line.hitPoints;
						obstacle.size = line.size;
						
						obstacle.color = line.color;
						
						obstacle.moveInfo = line.moveInfo;
						
						obstacle.avoidSpeed = line.avoidSpeed;
						
						xPos += direction.x;
						yPos += direction.y;
						
						wave.obstacles.Add(obstacle);
					}
				}
				else if(xmlElement.Name == "circle")
				{
					Circle circle = new Circle();
					circle.obstacleType = int.Parse(xmlElement.Attributes.GetNamedItem("type").InnerText);
					circle.chainStarter = -1;
					foreach(XmlNode xmlAttriute in xmlElement.ChildNodes)
					{
						if(xmlAttriute.Name == "center")
						{
							circle.center = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "degrees_covered")
						{
							circle.degreesCovered = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "radius")
						{
							circle.radius = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation_circle")
						{
							circle.rotationOfCircle = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "spacing")
						{
							circle.spacing = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation_elements")
						{
							circle.rotationElement = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "hp")
						{
							circle.hitPoints = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "size")
						{
							circle.size = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "color")
						{
							circle.color = GetColor(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "chain_starter")
						{
							circle.chainStarter = int.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "rotation_speed")
						{
							circle.moveInfo.rotationSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "pivot")
						{
							circle.moveInfo.rotationPivot = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "move_speed")
						{
							circle.moveInfo.moveSpeed = float.Parse(xmlAttriute.InnerText);
						}
						else if(xmlAttriute.Name == "move")
						{
							circle.moveInfo.moveDistance = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "offset")
						{
							circle.moveInfo.moveOffset = new Vector2(float.Parse(xmlAttriute.InnerText.Split(',')[0]),
															float.Parse(xmlAttriute.InnerText.Split(',')[1]));
						}
						else if(xmlAttriute.Name == "avoid_speed")
						{
							circle.avoidSpeed = float.Parse(xmlAttriute.InnerText);
						}							
					}
					
					// The arc holds as many whole spacings as fit, and the leftover degrees are
					// spread over them. Example: 100 degrees covered with spacing 30 gives 3
					// elements and a step of 30 + 10 / 3, about 33.33, so elements sit at
					// rotation_circle + 0, 33.33 and 66.67. When spacing exceeds degreesCovered
					// the count is 0 and no obstacle is made.
					int numberOfElements = (int)(circle.degreesCovered / circle.spacing);
					float spacingCap = circle.spacing + ((circle.degreesCovered % circle.spacing) / numberOfElements);
					
					for(int i = 0; i < numberOfElements; i++)
					{
						float angle = circle.rotationOfCircle + (spacingCap * i);
					
						float xPos = circle.center.x + Mathf.Cos(angle * Mathf.Deg2Rad) * circle.radius;
						float yPos = circle.center.y + Mathf.Sin(angle * Mathf.Deg2Rad) * circle.radius;
				        
				        Obstacle obstacle = new Obstacle();
				        
						obstacle.position.x = xPos;
						obstacle.position.y = yPos;
						
						// Adding 90 degrees to the position angle turns the element along the
						// circle's tangent before the extra element rotation is applied.
						obstacle.rotation =  circle.rotationElement + angle + 90;
						obstacle.moveInfo = circle.moveInfo;
						obstacle.hitPoints = circle.hitPoints;
						
						obstacle.size = circle.size;
						
						obstacle.color = circle.color;
						
						obstacle.avoidSpeed = circle.avoidSpeed;
						
						// Without a chain starter every element uses the circle's prefab. With
						// one, only the middle element, index count / 2 in integer division (1 of
						// 3, 2 of 4), uses the chain_starter prefab, and all elements including it
						// are flagged chainDestroy.
						if(circle.chainStarter == -1)
						{
							obstacle.obstacle = _ObstaclePrefabs[circle.obstacleType];
						}
						else
						{
							if(i == numberOfElements / 2)
							{
								obstacle.obstacle = _ObstaclePrefabs[circle.chainStarter];
							}
							else
							{
								obstacle.obstacle = _ObstaclePrefabs[circle.obstacleType];
							}
							obstacle.chainDestroy = true;
						}
										
						wave.obstacles.Add(obstacle);
					}
				}
			}
			waveList.Add(wave);
		}
		// Puts the caller's culture back so parsing elsewhere on this thread is unaffected.
		Thread.CurrentThread.CurrentCulture = deviceCulture;
	}
	
	/// <summary>
	/// Reads three comma-separated numbers as red, green and blue; the three-argument Color
	/// constructor sets alpha to 1, so a parsed colour is never the alpha-0 keep-the-prefab value,
	/// which arises only when no colour element is given. Numbers are parsed under the current
	/// culture, which FillWorld, the caller here, has made invariant. Fewer than three parts throw
	/// IndexOutOfRangeException; extra parts are ignored.
	/// </summary>
	Color GetColor(string colorString)
	{
		string[] rgb = colorString.Split(',');
		
		Color color = new Color(float.Parse(rgb[0]), float.Parse(rgb[1]), float.Parse(rgb[2]));
		return color;
	}
}
