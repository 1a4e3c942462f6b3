/*
 * Callback contracts for simple POST and GET requests; the POST listener also supplies its
 * parameters as key-value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 简单post
/// </summary>
public interface IBerryPostListener
{
    void OnResponse(string s);
    void OnErrorResponse(string error);

    //最好是加密的
    Dictionary<string, string> GetParams();
}
/// <summary>
/// 简单get
/// </summary>
public interface IBerryGetListener
{
    void OnResponse(string s);
    void OnErrorResponse(string error);
    
}
