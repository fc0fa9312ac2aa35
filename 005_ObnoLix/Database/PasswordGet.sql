SELECT Password FROM [User] WHERE UserID = @UserID;
