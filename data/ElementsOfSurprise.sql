-- The older menu's local accounts (Create_Account_Code.cs and the other SaveEOS scripts).
CREATE TABLE UserInfo (
    UserID       INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName     TEXT,
    EmailAddress TEXT,
    FirstName    TEXT,
    LastName     TEXT,
    MoneyTotal   INTEGER NOT NULL DEFAULT 0,
    SignOnDate   TEXT,
    Active       INTEGER,
    Rank         INTEGER NOT NULL DEFAULT 0,
    Wins         INTEGER NOT NULL DEFAULT 0,
    Loses        INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE Login (
    UserID   INTEGER PRIMARY KEY,
    Password TEXT
);
