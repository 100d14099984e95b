/*
 * Unit checks for StringChecker's character and email rules and for Hashing, with no scene. The
 * cases pin the edges: spaces, non-ASCII letters, the empty string, inclusive length bounds and
 * how a salted hash repeats.
 */
using Xunit;

public class StringCheckerTests
{
    [Fact]
    public void CharacterClasses()
    {
        Assert.True(StringChecker.IsAlphabetical("Anna"));
        Assert.False(StringChecker.IsAlphabetical("Anna1"));
        // A space fails the letters check, while the empty string passes.
        Assert.False(StringChecker.IsAlphabetical("An na"));
        Assert.True(StringChecker.IsAlphanumeric("anna99"));
        Assert.False(StringChecker.IsAlphanumeric("anna_99"));
        Assert.True(StringChecker.IsPasswordChar("p@ss~Word!"));
        Assert.False(StringChecker.IsPasswordChar("pass word"));
        Assert.False(StringChecker.PassChar('\u00e9'));
        Assert.True(StringChecker.IsAlphabetical(""));
    }

    [Fact]
    public void Emails()
    {
        Assert.True(StringChecker.IsEmail("ann@example.com"));
        Assert.True(StringChecker.IsEmail("ann@example.co.uk"));
        // "a@b." passes with nothing after the dot, while a hyphen in the name or a digit in the
        // ending fails.
        Assert.True(StringChecker.IsEmail("a@b."));
        Assert.False(StringChecker.IsEmail("@example.com"));
        Assert.False(StringChecker.IsEmail("ann@.com"));
        Assert.False(StringChecker.IsEmail("annexample.com"));
        Assert.False(StringChecker.IsEmail("ann@example"));
        Assert.False(StringChecker.IsEmail("an-n@example.com"));
        Assert.False(StringChecker.IsEmail("ann@example.c0m"));
    }

    [Fact]
    public void LengthBoundsAreInclusive()
    {
        Assert.True(StringChecker.CheckLengthInclusive("abc", 3, 16));
        // Both bounds count: 3 and 16 characters pass, 2 and 17 fail.
        Assert.True(StringChecker.CheckLengthInclusive(new string('a', 16), 3, 16));
        Assert.False(StringChecker.CheckLengthInclusive("ab", 3, 16));
        Assert.False(StringChecker.CheckLengthInclusive(new string('a', 17), 3, 16));
    }
}

public class HashingTests
{
    [Fact]
    public void TenSaltedRounds()
    {
        string once = Hashing.ComputeSingleHash("secret", 42);
        // One hash with this salt is 95 characters long.
        Assert.Equal(95, once.Length);
        string ten = "secret";
        // ComputeHash must equal ten chained ComputeSingleHash calls with the same salt, repeat
        // identically, and change with the salt or one letter's case.
        for (int i = 0; i < 10; i++) ten = Hashing.ComputeSingleHash(ten, 42);
        Assert.Equal(ten, Hashing.ComputeHash("secret", 42));
        Assert.Equal(ten, Hashing.ComputeHash("secret", 42));
        Assert.NotEqual(ten, Hashing.ComputeHash("secret", 43));
        Assert.NotEqual(ten, Hashing.ComputeHash("secreT", 42));
    }
}
