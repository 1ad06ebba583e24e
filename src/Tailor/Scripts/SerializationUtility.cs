/*
 * Converts objects to and from byte arrays with BinaryFormatter. Only SerializationException is
 * caught; it is logged as a warning and turned into null or default(T), while other exceptions
 * reach the caller.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SerializationUtility
{
    public static byte[] SerializeBinary(object obj)
    {
        MemoryStream memoryStream = new MemoryStream();
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        try
        {
            binaryFormatter.Serialize(memoryStream, obj);
            return memoryStream.ToArray();
        }
        catch (SerializationException ex)
        {
            Debug.LogWarning("Failed to serialize. " + ex.Message);
            return null;
        }
    }

    public static T DeserializeBinary<T>(byte[] arrBytes)
    {
        // The stream is created outside the try, so a null array throws ArgumentNullException to
        // the caller.
        MemoryStream serializationStream = new MemoryStream(arrBytes);
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        try
        {
            // A payload of another type throws InvalidCastException, which is not caught.
            return (T)binaryFormatter.Deserialize(serializationStream);
        }
        catch (SerializationException ex)
        {
            Debug.LogWarning("Failed to deserialize. " + ex.Message);
            return default(T);
        }
    }
}
