/*
 * Builds a grid of pegs from the text in levelData. Rows are split on newlines and cells on
 * commas; the first character of each cell picks a Peg prefab through the char-keyed pegPrefabs
 * list, while whitespace leaves a blank gap. Pegs are laid left to right, each row dropping by its
 * tallest peg, and the whole object is then shifted by the half-size of its children's collider
 * bounds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Serializable so key and prefab pairs can be edited in the inspector as a list.
/// </summary>
[System.Serializable]
public class PegPair {
    public char key;

    public Peg Value;
}

public class GameWorld : MonoBehaviour
{
    public List<Peg> pegs = new List<Peg>();
    public Vector3 blankPegSize = new Vector3(2,2,2);
    public List<PegPair> pegPrefabs = new List<PegPair>();

    [TextArea]
    public string levelData;

    public Peg GetPrefab(char c) {
        // Linear search: with duplicate keys the first match wins, and an unknown key gives null.
        PegPair pair = pegPrefabs.Find(x => x.key == c);
        if(pair != null) {
            return pair.Value;
        }
        return null;
    }
    /// <summary>
    /// Replaces the prefab of an existing key, otherwise appends a new pair.
    /// </summary>
    public void AddPrefav(char c, Peg prefab) {
        PegPair pair = pegPrefabs.Find(x => x.key == c);
        if (pair == null) {
            pair = new PegPair();
            pair.key = c;
            pegPrefabs.Add(pair);
        }
        pair.Value = prefab;
    }

    // Start is called before the first frame update
    void Start()
    {
        PopulateLevel();
    }

    /// <summary>
    /// With deleteCurrent false, the new pegs are added beside any pegs already present.
    /// </summary>
    public void PopulateLevel(bool deleteCurrent = true) {

        if (deleteCurrent) {
            // Die destroys after a delay, so old pegs stay visible briefly while the list is
            // cleared at once.
            foreach (Peg p in pegs) { 
                p.Die();
            }
            pegs.Clear();
        }

        // A trailing newline, an empty line or an empty cell gives an empty cell, which counts as a
        // blank.
        string [] rows = levelData.Split('\n',System.StringSplitOptions.None);
        Vector3 pos = new Vector3();

        float h;
        foreach (string row in rows) {
            pos.x = 0;
            string[] columns = row.Split(',', System.StringSplitOptions.None);
            h = 0;
            foreach (string cols in columns) {

                // Only the first character of each comma cell counts; whitespace or an empty cell
                // advances by blankPegSize.x without placing anything.
                char c = cols.Length > 0 ? cols.ElementAt(0) : ' ';
                if (char.IsWhiteSpace(c)){
                    pos.x += (blankPegSize.x);
                }
                else {
                    // Every non-whitespace character in levelData needs a prefab in pegPrefabs;
                    // otherwise GetPrefab returns null and this call has nothing to copy.
                    Peg p = GameObject.Instantiate(GetPrefab(c));
                    pegs.Add(p);
                    p.gameObject.transform.parent = this.transform;
                    // A world position; with pegs 2 units wide, one row places them at x 0, 2, 4.
                    p.transform.position = pos;
                    Bounds bounds = p.GetComponent<Collider>().bounds;
                    Vector3 size = bounds.size;
                    pos.x += (size.x);
                    if (h < size.y){
                        h = size.y;
                    }
                }
                
            }
            // A row of only blanks still advances downward by blankPegSize.y.
            if (h == 0) {
                h = blankPegSize.y;
            }
            pos.y -= (h);
        }


        Collider[] colliders =  gameObject.GetComponentsInChildren<Collider>();
        // A default Bounds sits at the world origin with zero size, so the origin is always inside
        // the result.
        Bounds bb = new Bounds();

        foreach(Collider c in colliders) {
            bb.Encapsulate(c.bounds);
        }
        pos = this.transform.position;
        pos.x -= bb.extents.x;
        pos.y += bb.extents.y;
        this.transform.position = pos;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
