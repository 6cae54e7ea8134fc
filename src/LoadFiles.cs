/*
 * Copies same-named files from one folder tree over files in another at start-up, keeping each
 * overwritten file's previous content beside it with a .bak suffix.
 */
using System;
using System.IO;
using UnityEngine;

public class LoadFiles : MonoBehaviour
{
    void Start()
    {
        string[] dirs = Directory.GetFiles(@"C:\Users\DevUser\Desktop\GFXX", "*", SearchOption.AllDirectories);
        string[] dirs2 = Directory.GetFiles(@"C:\Users\DevUser\Desktop\MemoryResources2", "*", SearchOption.AllDirectories);
        foreach (string dir in dirs)
        {
            foreach(string dir2 in dirs2)
            {
                // Compares only the part after the last backslash, so files match by name wherever
                // they sit in either tree.
                if(dir.Split('\\')[dir.Split('\\').Length-1] == dir2.Split('\\')[dir2.Split('\\').Length - 1])
                {
                    File.Replace(dir, dir2, dir2 + ".bak");
                    Debug.Log("Done " + dir + " " + dir2);
                }
            }
        }
    }
    void Update()
    {
        
    }
}
