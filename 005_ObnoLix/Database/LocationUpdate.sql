UPDATE Location SET Name = @Name, ParentID = NULLIF(@ParentID, 0), Type = @Type, SequentialNum = @SequentialNum, X = @X, Y = @Y, PictureID = @PictureID WHERE LocationID = @LocationID;
