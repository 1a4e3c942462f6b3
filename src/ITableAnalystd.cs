using System;
using System.Collections.Generic;
using UnityEngine;



/// <summary>
/// this interface of tableAnalystd abstract class defind the methods of child class should be realized
/// </summary>
public interface ITableAnalystd  {


    //============initialize  tablanalystd
    void InitTable(string content);

    string[] GetTableTitle();

    List<string[]> GetTableContent();

    object Convert2List(Type type, string content);

    T[] Convert2Array<T>(string content);

    object Convert2Object(Type type, string content);

}
