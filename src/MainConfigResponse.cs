/*
 * Top-level shape of the settings download, holding its array of entries.
 */
using Newtonsoft.Json;

public class MainConfigResponse
{
    private string status;

    private string utc;

    public SingleConfig[] data;
}
