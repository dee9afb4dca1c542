/*
 * Stores objects as MessagePack bytes in files under Application.persistentDataPath, named after
 * the type or an optional name. Plain files hold a length and then the packed bytes. Encrypted
 * files hold the IV length, the IV, the ciphertext length and the ciphertext, in that order, and
 * loading reads them back the same way. Each encrypted save draws a random 16-character IV from
 * CreatePassword and encrypts with AES in CBC mode with PKCS7 padding.
 */
using UnityEngine;
using MsgPack;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Networking;
using System.Linq;

/// <summary>
/// セーブデータ制御クラス
/// </summary>
public static class localSave {

  //保存暗号化パスワード
  private static readonly string EncryptKey = "ENCRYPTION_KEY_PLACEHOLDER_32BYT";

  //暗号化用ランダムパスワード文字数
  private static readonly int EncryptPasswordCount = 16;

  //ランダムパスワードに含む文字群
  private static readonly string PasswordChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
  /// <summary>
  /// The set has 62 characters; CreatePassword maps each random byte into this range.
  /// </summary>
  private static readonly int PasswordCharsLength = PasswordChars.Length;

  //保存パス
  private static readonly string SavePath = Application.persistentDataPath + "/";

  /// <summary>
  /// One packer is shared by every save and load.
  /// </summary>
  private static readonly MsgPack.ObjectPacker Packer = new ObjectPacker();

  //暗号化保存
  public static void saveEncrypt<T>(T obj)
  {
    //保存されるファイルは[ivの長さ,iv,暗号化された内容の長さ,暗号化された内容]の形式

    byte[] data = Packer.Pack(obj);

    //AES暗号化
    string iv;
    byte[] encData;
    // Each save gets a fresh IV, and the packed bytes are padded to the next multiple of 16, e.g.
    // 40 bytes encrypt to 48.
    EncryptAes(data, out iv, out encData);

    //各種バイト形式に変換
    byte[] ivData = System.Text.Encoding.UTF8.GetBytes(iv);

    //ファイル保存
    using (var fs = new FileStream(createPass(typeof(T).Name), FileMode.Create, FileAccess.Write))
    using (var bw = new BinaryWriter(fs))
    {
      //ivをファイルに保存
      bw.Write(ivData.Length);//長さ
      bw.Write(ivData);//内容

      //暗号化した内容をファイルに保存
      bw.Write(encData.Length);//長さ
      // Each length is written as a 4-byte int, so a 16-byte IV and a 48-byte body make a 72-byte
      // file.
      bw.Write(encData);//内容
    };
  }

  //暗号化読み込み
  public static T loadEncrypt<T>()
  {

    //ファイル読み込み
    byte[] ivData = null;
    byte[] encData = null;
    // Always uses the type name, matching saveEncrypt; FileMode.Open throws if the file is
    // missing, so check hasFile first.
    using (var fs = new FileStream(createPass(typeof(T).Name), FileMode.Open, FileAccess.Read))
    using (var br = new BinaryReader(fs))
    {
      //ivの読み込み
      int byteSize = br.ReadInt32();//バイト数
      ivData = br.ReadBytes(byteSize);//バイナリ

      //暗号化した内容の読み込み
      byteSize = br.ReadInt32();//バイト数
      encData = br.ReadBytes(byteSize);//バイナリ
    }

    //バイト形式を文字列に変換
    string iv = System.Text.Encoding.UTF8.GetString(ivData);

    //AES復号
    byte[] data;
    // Uses the IV read from the file, so each save decrypts with its own IV.
    DecryptAes(encData, iv, out data);

    //msgpackでデシリアライズ
    return Packer.Unpack<T>(data);

  }

  //通常保存
  public static void save<T>(T obj, string name = null)
  {
    byte[] data = Packer.Pack(obj);
    // An explicit name replaces the type name, and load, hasFile and deleteData must be given the
    // same name to find the file.
    using (FileStream fs = new FileStream(createPass(name == null ? typeof(T).Name : name), FileMode.Create, FileAccess.Write))
    using (BinaryWriter bw = new BinaryWriter(fs))
    {
      bw.Write(data.Length);
      bw.Write(data);
    }
  }

  //通常読み込み
  public static T load<T>(string name = null)
  {
    byte[] data = null;
    using (FileStream fs = new FileStream(createPass(name == null ? typeof(T).Name : name), FileMode.Open, FileAccess.Read))
    using (BinaryReader br = new BinaryReader(fs))
    {
      int byteSize = br.ReadInt32();
      data = br.ReadBytes(byteSize);
    }

    return Packer.Unpack<T>(data);
  }

  //削除
  public static void deleteData<T>(string name = null)
  {
    // A missing file returns quietly.
    if (!hasFile<T>(name)) return;
    File.Delete(createPass(name == null ? typeof(T).Name : name));
  }

  //ファイルがあるかどうか
  public static bool hasFile<T>(string name = null)
  {
    return File.Exists(createPass(name == null ? typeof(T).Name : name));
  }

  //保存パス作成
  private static string createPass(string className)
  {
    // E.g. a type named Score saves to persistentDataPath/Score_gameData.bytes.
    return string.Format("{0}{1}_gameData.bytes", SavePath, className);
  }








  #region AES

  /// <summary>
  /// AES暗号化
  /// </summary>
  /// <param name="src">暗号化したいバイト列</param>
  /// <param name="iv">暗号化に使ったIV（ランダムなパスワード）</param>
  /// <param name="dst">出力された暗号化されたバイト列</param>
  public static void EncryptAes(byte[] src, out string iv, out byte[] dst)
  {
    iv = CreatePassword(EncryptPasswordCount);
    dst = null;
    using (var aes = new RijndaelManaged())
    {
      aes.Padding = PaddingMode.PKCS7;
      aes.Mode = CipherMode.CBC;
      // The key's UTF-8 bytes must number 32 for KeySize 256, and the 16-character IV gives 16
      // bytes for BlockSize 128.
      aes.KeySize = 256;
      aes.BlockSize = 128;
      byte[] key = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
      byte[] iv1 = Encoding.UTF8.GetBytes(iv);

      using (var encryptor = aes.CreateEncryptor(key, iv1))
      using (var ms = new MemoryStream())
      using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
      {
        cs.Write(src, 0, src.Length);
        // FlushFinalBlock writes the padded last block before the buffer is read; without it the
        // output would lack that block.
        cs.FlushFinalBlock();
        dst = ms.ToArray();
      }
    }
  }

  /// <summary>
  /// AES復号
  /// </summary>
  /// <param name="src">暗号化されたバイト列</param>
  /// <param name="iv">暗号化に使われたパスワード</param>
  /// <param name="dst">出力された復号されたバイト列</param>
  public static void DecryptAes(byte[] src, string iv, out byte[] dst)
  {
    dst = new byte[src.Length];
    using (var aes = new RijndaelManaged())
    {
      aes.Padding = PaddingMode.PKCS7;
      aes.Mode = CipherMode.CBC;
      aes.KeySize = 256;
      aes.BlockSize = 128;
      byte[] key = System.Text.Encoding.UTF8.GetBytes(EncryptKey);
      byte[] iv1 = Encoding.UTF8.GetBytes(iv);
      using (var decryptor = aes.CreateDecryptor(key, iv1))
      using (var ms = new MemoryStream(src))
      using (var cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
      {
        // Reads until dst is full or the decrypted stream ends, without throwing at the end.
        cs.ReadAtLeast(dst, dst.Length, false);
      }
    }
  }


  /// <summary>
  /// ランダムなパスワードを作成（文字数も指定）
  /// </summary>
  /// <param name="count">パスワードの文字数</param>
  /// <returns>指定した文字数からなるpass</returns>
  public static string CreatePassword(int count)
  {
    // Capacity is clamped to zero; a zero or negative count skips the loop and yields an empty
    // string.
    var sb = new StringBuilder(Math.Max(count, 0));
    using (var rng = new RNGCryptoServiceProvider())
    {
      var buffer = new byte[1];
      for (var i = count - 1; i >= 0; i--)
      {
        rng.GetBytes(buffer);
        // E.g. byte 200 gives 200 % 62 = 14, which is the character e.
        char c = PasswordChars[buffer[0] % PasswordCharsLength];
        sb.Append(c);
      }
    }
    return sb.ToString();
  }


  #endregion

}
