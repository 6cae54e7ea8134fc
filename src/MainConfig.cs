/*
 * Exposes the most recently awakened instance statically and gives it new instances of the five
 * config holders in Awake.
 */
using UnityEngine;

public class MainConfig : MonoBehaviour
{

    public static MainConfig Instance;

    public GameplayConfig gameplayConf;

    public FriendsConfig friendsConf;

    public ShopItemsConfig shopConf;

    public GridConfig gridConf;

    public LeaderBoardsConfig leaderboardsConf;


    void Awake()
    {
        Instance = this;

        gameplayConf = new GameplayConfig();
        friendsConf = new FriendsConfig();
        shopConf = new ShopItemsConfig();
        gridConf = new GridConfig();
        leaderboardsConf = new LeaderBoardsConfig();
    }
}
