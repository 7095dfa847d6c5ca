/*
 * Builds a course by chaining Piece prefabs end to start. GenerateFromText or GenerateRandomLevel
 * fills levelPieces with templates from keyPieces. GenerateLevel then spawns those templates under
 * a fresh container and calls GenerateColliders, which puts a death trigger below the built pieces
 * and a win trigger at the last piece's end. Instance holds the latest Level to run Awake.
 */
using System.Collections.Generic;
using UnityEngine;

// Levels are made up of pieces that are placed one after another
public class Level : MonoBehaviour
{
    public static Level Instance { get; private set; }
    public BoxCollider deathCollider;
    public SphereCollider winCollider;
    /// <summary>
    /// Reads generatedPieces, so it throws until GenerateLevel has spawned at least one piece.
    /// </summary>
    public Piece LastPiece { get { return generatedPieces[generatedPieces.Count - 1]; }}
    
    // All pieces that the level has access to when it is created
    public List<Piece> keyPieces;
    // The pieces that the level will place next to each other
    public List<Piece> levelPieces;
    // The parent container for the individually spawned pieces
    public Transform levelContainer;
    // The actual spawned pieces
    public List<Piece> generatedPieces;

    /// <summary>
    /// Zero or below gives 10 pieces; above zero, Random.Range's exclusive maximum gives 1 to this
    /// value minus one, e.g. 5 yields 1 to 4.
    /// </summary>
    public int maxGenerateatedPieces = -1;

    const char levelTextDelimeter = ',';
    [TextArea]
    public string levelText;

    [TextArea]
    public string generatedLevelText;


    private void Awake() {
        Instance = this;
    }

    public Piece FindPiece(int k) {
        // Valid keys run from 0 to keyPieces.Count - 1; anything else logs an error and returns
        // null.
        if(k > -1 && k < keyPieces.Count) {
            return keyPieces[k];
        }
        Debug.LogError($"Key {k} did not exist in keyPieces");
        return null;
    }

    [ContextMenu("Clear Level Pieces")]
    public void ClearLevelPieces() {
        levelPieces.Clear();
    }

    [ContextMenu("Generate From Text")]
    public void GenerateFromText()
    {
        // Appends without clearing, so call ClearLevelPieces first to replace a level; e.g.
        // "2,0,2" adds keyPieces[2], [0] and [2] again.
        string[] ss = levelText.Split(levelTextDelimeter);
        foreach(string s in ss) {
            // Entries that fail to parse, such as the empty one after a trailing comma, are logged
            // and skipped, as are keys FindPiece rejects.
            if(int.TryParse(s, out int k)) {
                Piece piece = FindPiece(k);
                if(piece != null) {   
                    levelPieces.Add(piece);
                }
            }
            else {
                Debug.LogError("Could not convert Text to Int: "+s);
            }
            
        }
    }

    [ContextMenu("GenerateRandomLevel")]
    public void GenerateRandomLevel()
    {
        ClearLevelPieces();
        int count = maxGenerateatedPieces > 0 ? Random.Range(1, maxGenerateatedPieces) : 10;
        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
        for(int i = 0; i < count; i++) {
            var k = Random.Range(0, keyPieces.Count);
            levelPieces.Add(FindPiece(k));
            strBuilder.Append(k);
            strBuilder.Append(levelTextDelimeter);
        }
        // Drops the trailing delimiter so the result reads back in through levelText.
        if(strBuilder.Length > 0) {
            strBuilder.Remove(strBuilder.Length - 1, 1);
        }
        generatedLevelText = strBuilder.ToString();
    }

    // get spawn position based on first piece
    public Vector3 GetSpawnPosition() {
        Piece front = levelPieces[0];
        // Uses the template, not a spawned copy, and takes the point a tenth of the way from start
        // to end, e.g. start (0,0,0) and end (0,0,20) give (0,0,2).
        return ((front.end.position - front.start.position) * 0.1f) + front.start.position;
    }

    [ContextMenu("Generate Level")]
    public void GenerateLevel()
    {
        if(levelContainer != null) {
            // Destroy is not allowed outside play mode, so the editor context-menu call needs
            // DestroyImmediate.
            if(!Application.isPlaying) {
                DestroyImmediate(levelContainer.gameObject);                
            }
            else {
                Destroy(levelContainer.gameObject);
            }
        }
        levelContainer = new GameObject("LevelParts").transform;
        levelContainer.parent = transform;
        generatedPieces.Clear();
        Piece lastPiece = null;
        foreach(Piece pieceTemplate in levelPieces) {
            var spawnedPiece = GameObject.Instantiate(pieceTemplate);
            spawnedPiece.transform.parent = levelContainer;
            generatedPieces.Add(spawnedPiece);
            // The first piece keeps its prefab placement; each later one takes the yaw of the
            // previous end, then moves to that end minus its own start's world position.
            if(lastPiece != null) {
                var euler = spawnedPiece.transform.rotation.eulerAngles;
                euler.y = lastPiece.end.rotation.eulerAngles.y;
                spawnedPiece.transform.rotation = Quaternion.Euler(euler);
                spawnedPiece.transform.position = lastPiece.end.position - spawnedPiece.start.position;
            }
            lastPiece = spawnedPiece;
        }

        GenerateColliders();
    }

    public Bounds GetLevelColliderBounds() {
        return Util.GetColliderBounds(levelContainer.gameObject);
    }
    public void GenerateColliders()
    {
        // Pieces were just moved, so transforms are pushed to physics before collider bounds are
        // read.
        Physics.SyncTransforms();
        var bounds = Util.GetColliderBounds(levelContainer.gameObject);
        Vector3 size = bounds.size;
        float largetstValue = Mathf.Max(size.x, size.z);
        // The death box is a flat slab twice the level's widest side, its top half its height below
        // the lowest point so falls are caught anywhere.
        size.y = 10;
        size.x = largetstValue * 2;
        size.z = largetstValue * 2;
        if(deathCollider == null) {
            deathCollider  = new GameObject("DeathZone").AddComponent<BoxCollider>();
            deathCollider.transform.parent = transform;
        }
        deathCollider.size = size;
        Vector3 pos = bounds.center;
        // Centred 10 below the lowest point, so its top sits 5 below; e.g. min y 0 and widest side
        // 50 give a 100 by 10 by 100 box centred at y -10.
        pos.y = bounds.min.y - size.y;
        deathCollider.transform.position = pos;
        deathCollider.isTrigger = true;
        if(null == deathCollider.GetComponent<CollisionEvents>()) {
            deathCollider.gameObject.AddComponent<CollisionEvents>();                    
        }

        // win collider
        if(winCollider == null) {
            winCollider = gameObject.AddComponent<SphereCollider>();                    
        }
        // sphere collider
        var piece = LastPiece;
        SphereCollider sphere = piece.end.gameObject.AddComponent<SphereCollider>();
        // Divides by the piece's largest world scale to offset scaling, e.g. radius 2 at scale 4
        // is set to 0.5.
        sphere.radius = GameManager.Instance.endPointCollisionRadius / Util.Largest(piece.transform.lossyScale);
        sphere.isTrigger  = true;
        if(null == sphere.GetComponent<CollisionEvents>()) {
            sphere.gameObject.AddComponent<CollisionEvents>();                    
        }
        winCollider = sphere;
    }
}
