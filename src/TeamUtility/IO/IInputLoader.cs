/*
 * Loads either a full save set or one named input configuration.
 */
namespace TeamUtility.IO
{
    public interface IInputLoader
    {
        SaveLoadParameters Load();
        InputConfiguration LoadSelective(string inputConfigName);
    }
}
