-- The outlet keeps no description, security level or marked number of its own: those arguments are not stored.
UPDATE Location SET Name = @Name, ParentID = NULLIF(@ParentID, 0), Type = @Type, SequentialNum = @SequentialNum, X = @X, Y = @Y, PictureID = @PictureID, CableType = @CableType, CableColor = @CableColor, CableLength = @CableLength WHERE LocationID = @OutletID;
