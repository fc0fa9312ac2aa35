SELECT License FROM General WHERE Id = @Id;
