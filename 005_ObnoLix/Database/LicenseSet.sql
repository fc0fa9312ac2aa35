UPDATE General SET License = @License WHERE Id = @Id;
