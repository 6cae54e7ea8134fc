/*
 * Holds the current player's name, index, MMR, CognitoId and a layout margin in one lazily created
 * shared object reached through Instance. Values are set and read through plain setter and getter
 * pairs with no checks.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using Newtonsoft.Json;

public class CurrentPlayer{
    private int index;
    private string username;
    private int MMR;
    private string CognitoId;
    
    public static CurrentPlayer instance;

    private float startMargin = 15f;
    private float margin = 15f;

    
    public static CurrentPlayer Instance{
        get{
            if(instance == null){
                instance = new CurrentPlayer();
                
            }
            return instance;
        }
    }

    public void SetName(string newName){
        username = newName;
    }

    public void SetMMR(int newMMR){
        MMR = newMMR;
    }

    public void SetIndex(int newIndex){
        index = newIndex;
    }

    public void SetCognitoId(string newName){
        CognitoId = newName;
    }

    public string GetName(){
        return username;
    }

    /// <summary>
    /// The stored int MMR is widened to float on return.
    /// </summary>
    public float GetMMR(){
        return MMR;
    }

    public int GetIndex(){
        return index;
    }
    public string GetCognitoId(){
        return CognitoId;
    }

    public float GetMargin(){
        return margin;
    }

    /// <summary>
    /// Adds to the running margin, so 15 plus 5 gives 20; ResetMargin sets it back to startMargin,
    /// 15.
    /// </summary>
    public void IncreaseMargin(float amount){
        margin += amount;
    }

    public void ResetMargin(){
        margin = startMargin;
    }
}
