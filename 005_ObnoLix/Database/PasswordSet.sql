UPDATE [User] SET Password = @Password WHERE UserID = @UserID;
