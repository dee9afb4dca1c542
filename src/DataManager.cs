/// <summary>
/// Loads the save data on first access, or creates it when no file exists. It counts that access as
/// one app launch and writes it back at once; later reads return the cached object.
/// </summary>
public static class DataManager
{
    static LocalSaveData saveData;

    public static LocalSaveData SaveData
    {
        get
        {
            if (saveData == null)
            {
                saveData = localSave.hasFile<LocalSaveData>(GameDefine.LOCAL_SAVE_DATA_NAME)
                    ? localSave.load<LocalSaveData>(GameDefine.LOCAL_SAVE_DATA_NAME)
                    : new LocalSaveData();
                saveData.HowManyTimeOpenApp++;
                Save();
            }
            return saveData;
        }
    }

    public static void Save()
    {
        localSave.save(SaveData, GameDefine.LOCAL_SAVE_DATA_NAME);
    }
}
