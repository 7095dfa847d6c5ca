/*
 * An asset, creatable from the editor's create menu, listing named level entries with data, notes
 * and times.
 */
using System.Collections.Generic;
using UnityEngine;


#region  Log
[CreateAssetMenu()]
public class LevelLog : ScriptableObject 
{
    public List<LevelLog_Data> Logs;
}

[System.Serializable]
public class LevelLog_Data
{
    public string LevelName;
    [TextArea]
    public string data;
    
    [TextArea]
    public string notes;
    
    public List<float> times;
}
#endregion  
