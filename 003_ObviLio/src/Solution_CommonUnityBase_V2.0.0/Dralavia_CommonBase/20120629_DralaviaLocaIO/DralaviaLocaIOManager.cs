/*
 * Declares the contract for a localized-text store keyed by integer id: lookup in one or all
 * languages, a full dump, creation of ids (optionally within a range or at a given id) and
 * per-language editing.
 */
using System.Collections.Generic;
using Dralavia;
using UnityEngine;

public interface IDralaviaLocaIOManager
{
    string Language { get; set; }

    string DefaultLanguage { get; set; }

    string Get(int id);

    string Get(int id, object[] args);

    Dictionary<string, string> GetAll(int id);

    Dictionary<int, Dictionary<string, string>> Dump();

    int Create(string comment);

    int Create(string localizedText, string comment);

    int Create(string localizedText, string comment, int lowerIdLimit, int upperIdLimit);

    int Create(string localizedText, string comment, int id);

    void Edit(int id, string newText);

    void Edit(int id, string language, string newText);
}
