/*
 * Writes a SaveLoadParameters set; the counterpart of IInputLoader's Load.
 */
namespace TeamUtility.IO
{
    public interface IInputSaver
    {
        void Save(SaveLoadParameters parameters);
    }
}
