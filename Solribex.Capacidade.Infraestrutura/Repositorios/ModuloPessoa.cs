/*
 * Maps people to rows in the pessoa table. The access level is stored as its integer value and the
 * language as a culture name.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Capacidade.Infraestrutura.Persistencia;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaPessoa(int Identidade, string Nome, int Empresa, int NivelAcesso, string Login, string Senha, string Idioma);

    internal sealed class RepositorioPessoaPostgres(BancoDados banco)
        : RepositorioPostgres<Pessoa, IdentidadePessoa, LinhaPessoa>(banco, "pessoa"), RepositorioPessoa
    {
        /// <summary>
        /// Asks the base repository whether any row already holds this value in the login column.
        /// </summary>
        public Task<bool> LoginExiste(LoginUsuario login, CancellationToken cancellationToken) => ValorExiste("login", login, cancellationToken);

        protected override LinhaPessoa Linha(Pessoa pessoa) => new(pessoa.Identidade.Valor, pessoa.Nome.Valor, pessoa.Empresa.Valor,
            (int)pessoa.NivelAcesso, pessoa.Credencial.Login.Valor, pessoa.Credencial.Senha.Valor, pessoa.Idioma?.Cultura.Name);

        protected override Pessoa Agregado(LinhaPessoa linha)
        {
            var pessoa = new Pessoa(new(linha.Identidade), new(linha.Nome), new(linha.Empresa), (NivelAcesso)linha.NivelAcesso,
                new(new(linha.Login), new(linha.Senha)));
            // A null column leaves the person without a language. Otherwise the stored culture
            // name, such as pt-BR, is passed back to Idioma.
            pessoa.AlterarIdioma(linha.Idioma == null ? null : new Idioma(linha.Idioma));
            return pessoa;
        }
    }
}
