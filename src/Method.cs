/// <summary>
/// HTTP method of a HttpHelper request; ToString gives the verb.
/// </summary>
public enum Method
{
    get,
    post,
    delete
}
