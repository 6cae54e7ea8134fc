/*
 * Builds a random 15-character id, drawing each character independently from the 36 uppercase
 * letters and digits.
 */
using System;
using UnityEngine;
using System.Linq;

public static class TestingScript
{
	public static string GenerateRandomCognitoID(){
        var random = new System.Random();
        string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
        return new string(Enumerable.Repeat(chars, 15)
            .Select(s => s[random.Next(s.Length)])
            .ToArray());
	}
}
