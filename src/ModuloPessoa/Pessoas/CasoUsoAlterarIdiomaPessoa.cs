/*
 * Changes a person's language by loading the person, letting the aggregate apply the new language,
 * and saving only when the aggregate reports an actual change. A missing person returns a
 * PessoaNaoEncontrada event. An unchanged language returns no events. In neither of these cases is
 * a unit of work opened.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoAlterarIdiomaPessoa : CommandHandler<AlterarIdiomaPessoa>
    {
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarIdiomaPessoa(RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarIdiomaPessoa request, CancellationToken cancellationToken)
        {
            // A null language in the request becomes default instead of being wrapped in Idioma,
            // and it is still passed to AlterarIdioma like any other value.
            var idioma = request.Idioma is null ? default : new Idioma(request.Idioma);

            var pessoa = await repositorioPessoa.Restaurar(new IdentidadePessoa(request.Identidade), cancellationToken).NoSync();
            if (pessoa == default) return Resultado.Evento(new PessoaNaoEncontrada(request.Identidade));

            var eventos = pessoa.AlterarIdioma(idioma);
            // The aggregate's events are used only for this check; the event returned at the end
            // is built separately.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            // Commit is reached only if Begin and Salvar finish without throwing; the using block
            // disposes the unit of work in either case.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioPessoa.Salvar(pessoa, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The language name is read back from the person after the change, so it is null when
            // the person ends up with no language.
            return Resultado.Evento(new IdiomaPessoaAlterado(pessoa.Identidade.Valor, pessoa.Idioma?.Cultura.Name));
        }
    }
}
