/*
 * Hashes a string with salted SHA-256 ten times. Each round hashes the salt bytes followed by the
 * text, and the next round hashes that result as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;


public static class Hashing {

    public static string ComputeHash(string input, int saltint)
    {
        for (int j = 0; j < 10; j++)
        {
            input = ComputeSingleHash(input, saltint);
        }
        return input;
    }

    public static string ComputeSingleHash(string input, int saltint)
    {
        // BitConverter gives the salt's four bytes in the machine's byte order.
        byte[] salt = BitConverter.GetBytes(saltint);

        byte[] inputbytes = Encoding.UTF8.GetBytes(input);

        HashAlgorithm algo = new SHA256CryptoServiceProvider();

        byte[] combinedBytes = new byte[salt.Length + inputbytes.Length];

        salt.CopyTo(combinedBytes, 0);
        inputbytes.CopyTo(combinedBytes, salt.Length);

        byte[] hash = algo.ComputeHash(combinedBytes);

        // The output is uppercase hex pairs joined by dashes.
        return BitConverter.ToString(hash);
    }
	
}
