/*
 * Maps emote keys to "Gameplay/" localization keys. An unknown key is logged and returned
 * unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ChatDictionary
{
  /// <summary>
  /// "well_played" and "well played" both map to the same key.
  /// </summary>
  static Dictionary<string, string> emojiDict = new Dictionary<string, string>()
  {
        { "lol","Gameplay/lol" },
        { "wow","Gameplay/wow"  },
        { "well_played","Gameplay/wp"  },
        { "well played","Gameplay/wp" },
        { "c_mon","Gameplay/cmon"  },
        { "it_was_mine","Gameplay/iwm"  },
        { "not_fair","Gameplay/nf"  },

        { "good_luck","Gameplay/gl"  },
        { "good_game","Gameplay/gg"  },
        { "rotfl","Gameplay/rotfl"  },
        { "haha","Gameplay/haha"  },
        { "gimme_a_break","Gameplay/gb"  },
        { "whoops","Gameplay/whoops"  },


        { "nice","Gameplay/nice"  },
        { "sweet","Gameplay/sweet"  },
        { "sorry","Gameplay/sorry"  },
        { "close_one","Gameplay/co"  },
        { "memorize_this","Gameplay/mt"  },
        { "my_turn","Gameplay/mturn"  },
        { "must_go_now","Gameplay/mgn"  },

  };


  public static string GetText(string str)
  {
    // A null str throws from ContainsKey.
    if(emojiDict.ContainsKey(str))
    return emojiDict[str];
    else
     {
       Debug.Log("Emote text not found in dictionary: " + str);
       // Returning the input unchanged gives callers the raw text when no mapping exists.
       return str;
     }
    

  }
}
