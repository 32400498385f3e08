/*
 * Changes a person's access level with the same sequence as the other person handlers: restore,
 * apply, and save only on a real change. It first converts the request's level into the domain
 * NivelAcesso type.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPessoa.Pessoas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPessoa.AgregadoPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPessoa.Pessoas
{
    internal sealed class CasoUsoAlterarNivelAcessoPessoa : CommandHandler<AlterarNivelAcessoPessoa>
    {
        private readonly RepositorioPessoa repositorioPessoa;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNivelAcessoPessoa(RepositorioPessoa repositorioPessoa, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioPessoa = repositorioPessoa;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNivelAcessoPessoa request, CancellationToken cancellationToken)
        {
            var pessoa = await repositorioPessoa.Restaurar(new IdentidadePessoa(request.Identidade), cancellationToken).NoSync();
            if (pessoa == default) return Resultado.Evento(new PessoaNaoEncontrada(request.Identidade));

            // The conversion goes through the value's text. Enum.Parse matches it case-sensitively
            // against NivelAcesso member names or reads it as a number. So a request level whose
            // ToString gives X needs a NivelAcesso member named exactly X, or Parse throws
            // ArgumentException before anything is saved.
            var eventos = pessoa.AlterarNivelAcesso((NivelAcesso)System.Enum.Parse(typeof(NivelAcesso), request.NovoNivelAcesso.ToString(), false));
            // When the aggregate reports no change, the person is not saved and no events are
            // returned.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioPessoa.Salvar(pessoa, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event echoes the level as it came in the request, not the converted NivelAcesso
            // value.
            return Resultado.Evento(new NivelAcessoPessoaAlterado(pessoa.Identidade.Valor, request.NovoNivelAcesso));
        }
    }
}
