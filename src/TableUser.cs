/*
 * Serializable user preferences; Age is computed from BirthYear and the local clock, and Clear and
 * Load reset or copy every stored field.
 */
using System;

[Serializable]
public class TableUser {
    public bool AutoPlay;
    public bool PlayInOrder;
    private int _age;
    public int MaxPerPage = 15;
    public int BirthYear = 2017;
    public string Language = "English";
    public string Mode = "Randomize";
    public string Version = string.Empty;

    public int Age {
        get { 
            // Example: BirthYear 2017 in a local year of 2020 gives 3; a birth year in the future
            // gives 0.
            _age = (Clock.Local.Year - BirthYear);
            if(_age < 0) _age = 0;
            return _age; 
        }
        set { 
            // The assigned value is ignored; setting Age only recomputes it from BirthYear.
            _age = (Clock.Local.Year - BirthYear);
            if(_age < 0) _age = 0;
        }
    }

    public void Clear() {
        MaxPerPage = 15;
        Age = 0;
        // With the birth year set to the current year, Age reads 0.
        BirthYear = Clock.Local.Year;
        Language = "English";
        AutoPlay = false;
        Mode = "Randomize";
        PlayInOrder = false;
        Version = string.Empty;
    }

    /// <summary>
    /// Copies the whole record; the age follows from the copied birth year.
    /// </summary>
    public void Load(TableUser t) {
        MaxPerPage = t.MaxPerPage;
        BirthYear = t.BirthYear;
        Age = t.Age;
        Language = t.Language;
        AutoPlay = t.AutoPlay;
        Mode = t.Mode;
        PlayInOrder = t.PlayInOrder;
        Version = t.Version;
    }
}
